// Part of the plain stand-in for the game engine (its networking, in one process): the manager that starts a
// host, a server or a client. Host and server load the online scene; once it has loaded, its networked
// objects are spawned and the host's local player is made from playerPrefab, at the scene's first NetworkStartPosition
// when it has one.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;

		public string networkAddress = "localhost";
		public int networkPort = 7777;
		public string serverBindAddress = "";
		public bool serverBindToIP;
		public int maxConnections = 4;
		public string matchName = "default";
		public string onlineScene = "";
		public GameObject playerPrefab;
		public NetworkClient client;
		public ConnectionConfig connectionConfig { get; } = new ConnectionConfig();

		/// <summary>The scene's NetworkStartPosition objects, in the order they woke.</summary>
		internal static readonly List<Transform> startPositions = new List<Transform>();

		/// <summary>True from StartServer until the online scene has loaded.</summary>
		private bool loadingOnlineScene;

		static NetworkManager()
		{
			EngineHost.onReset += () => { singleton = null; startPositions.Clear(); };
		}

		private void Awake()
		{
			singleton = this;
			DontDestroyOnLoad(gameObject);
			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		private void OnDestroy()
		{
			SceneManager.sceneLoaded -= OnSceneLoaded;
		}

		public bool IsClientConnected()
		{
			return client != null && client.isConnected;
		}

		public bool StartServer()
		{
			if (NetworkServer.active)
			{
				Debug.LogError("NetworkManager: the server is already running.");
				return false;
			}
			NetworkServer.Listen(networkPort);
			if (string.IsNullOrEmpty(onlineScene))
			{
				NetworkServer.SpawnSceneObjects();
			}
			else
			{
				loadingOnlineScene = true;
				SceneManager.LoadScene(onlineScene);
			}
			return true;
		}

		public virtual NetworkClient StartHost()
		{
			if (!StartServer())
			{
				return null;
			}
			ConnectLocalClient();
			return client;
		}

		/// <summary>
		/// Connects to networkAddress:networkPort. Only a server running in this process can be reached (on its
		/// port); any other attempt fails and the client stops again.
		/// </summary>
		public NetworkClient StartClient()
		{
			if (NetworkServer.active && networkPort == NetworkServer.listenPort)
			{
				ConnectLocalClient();
				return client;
			}
			client = new NetworkClient();
			NetworkClient.active = true;
			Debug.LogError("ClientDisconnected due to error: Timeout (no server at " + networkAddress + ":" + networkPort + " in this process)");
			NetworkClient failed = client;
			StopClient();
			return failed;
		}

		public void StopHost()
		{
			StopServer();
			StopClient();
		}

		public void StopServer()
		{
			loadingOnlineScene = false;
			NetworkServer.Shutdown();
		}

		public void StopClient()
		{
			if (client != null)
			{
				client.Disconnect();
			}
			client = null;
			NetworkClient.active = false;
		}

		private void ConnectLocalClient()
		{
			client = new NetworkClient();
			NetworkClient.active = true;
			client.ConnectLocal();
			if (!loadingOnlineScene)
			{
				SpawnLocalPlayer();
			}
		}

		private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			if (!loadingOnlineScene || !NetworkServer.active)
			{
				return;
			}
			loadingOnlineScene = false;
			NetworkServer.SpawnSceneObjects();
			if (IsClientConnected())
			{
				SpawnLocalPlayer();
			}
		}

		private void SpawnLocalPlayer()
		{
			if (playerPrefab == null)
			{
				Debug.LogError("The PlayerPrefab is empty on the NetworkManager.");
				return;
			}
			Transform start = startPositions.Count > 0 ? startPositions[0] : null;
			GameObject player = Object.Instantiate(playerPrefab, start != null ? start.position : Vector3.zero, start != null ? start.rotation : Quaternion.identity);
			NetworkServer.SpawnPlayer(player);
		}
	}

	/// <summary>A place where the manager spawns players (the first one, when there are several).</summary>
	public class NetworkStartPosition : MonoBehaviour
	{
		private void Awake()
		{
			NetworkManager.startPositions.Add(transform);
		}

		private void OnDestroy()
		{
			NetworkManager.startPositions.Remove(transform);
		}
	}
}
