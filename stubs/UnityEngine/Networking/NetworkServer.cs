// Part of the plain stand-in for the game engine (its networking, in one process): the server. It keeps the
// spawned objects by netId (the only client in this process, the host's, sees the same objects) and the
// message handlers.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class NetworkServer
	{
		private static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
		private static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
		private static uint nextNetId = 1;

		public static bool active { get; private set; }
		internal static int listenPort;
		/// <summary>The server's side of the host's local client, while one is connected.</summary>
		internal static NetworkConnection localConnection;

		static NetworkServer()
		{
			// The engine's reset destroys the objects itself; only the server's state goes.
			EngineHost.onReset += () =>
			{
				spawned.Clear();
				handlers.Clear();
				localConnection = null;
				active = false;
				nextNetId = 1;
			};
		}

		public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }

		/// <summary>Gives the object a netId and starts it on the server and, on a host, on the local client.</summary>
		public static void Spawn(GameObject obj) { SpawnObject(obj, false, null); }

		public static void Destroy(GameObject obj) { Object.Destroy(obj); }

		internal static void Listen(int port)
		{
			active = true;
			listenPort = port;
		}

		internal static void SpawnPlayer(GameObject player) { SpawnObject(player, false, localConnection); }

		private static void SpawnObject(GameObject obj, bool sceneObject, NetworkConnection owner)
		{
			if (!active)
			{
				Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
				return;
			}
			// Every networked script requires a NetworkIdentity on its object (Unity adds it with the script).
			NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
			if (identity == null)
			{
				identity = obj.AddComponent<NetworkIdentity>();
			}
			if (FindSpawned(identity.netId) == identity)
			{
				return;
			}
			identity.netId = new NetworkInstanceId(nextNetId++);
			identity.sceneObject = sceneObject;
			identity.connectionToClient = owner;
			identity.isClient = false;
			identity.isLocalPlayer = owner != null && owner == localConnection;
			spawned[identity.netId.Value] = identity;
			identity.isServer = true;
			if (localConnection != null)
			{
				identity.StartClient();
			}
		}

		/// <summary>Spawns the loaded scene's networked objects as scene objects.</summary>
		internal static void SpawnSceneObjects()
		{
			foreach (NetworkIdentity identity in Object.FindObjectsOfType<NetworkIdentity>())
			{
				SpawnObject(identity.gameObject, true, null);
			}
			foreach (NetworkBehaviour behaviour in Object.FindObjectsOfType<NetworkBehaviour>())
			{
				SpawnObject(behaviour.gameObject, true, null);
			}
		}

		/// <summary>The host's local client connects: the objects spawned so far start on it too.</summary>
		internal static void ConnectLocalClient()
		{
			localConnection = new NetworkConnection();
			foreach (NetworkIdentity identity in new List<NetworkIdentity>(spawned.Values))
			{
				identity.StartClient();
			}
		}

		internal static void DisconnectLocalClient()
		{
			localConnection = null;
			foreach (NetworkIdentity identity in spawned.Values)
			{
				identity.StopClient();
			}
		}

		/// <summary>Stops the server: spawned objects are destroyed, scene objects go back to un-spawned.</summary>
		internal static void Shutdown()
		{
			foreach (NetworkIdentity identity in spawned.Values)
			{
				if (identity == null)
				{
					continue;
				}
				if (identity.sceneObject)
				{
					identity.Unspawn();
				}
				else
				{
					Object.Destroy(identity.gameObject);
				}
			}
			spawned.Clear();
			localConnection = null;
			active = false;
		}

		internal static NetworkIdentity FindSpawned(NetworkInstanceId netId)
		{
			NetworkIdentity identity;
			return spawned.TryGetValue(netId.Value, out identity) ? identity : null;
		}

		internal static void Forget(NetworkIdentity identity)
		{
			if (FindSpawned(identity.netId) == identity)
			{
				spawned.Remove(identity.netId.Value);
			}
		}

		internal static bool Deliver(short msgType)
		{
			NetworkMessageDelegate handler;
			if (!active || !handlers.TryGetValue(msgType, out handler))
			{
				Debug.LogError("Unknown message ID " + msgType);
				return false;
			}
			handler(new NetworkMessage());
			return true;
		}
	}
}
