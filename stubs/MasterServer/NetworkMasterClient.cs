// Stands in for the game's master-server client (a component of the start-up scene) talking to
// the master server, which here is the room registry file at registryPath (see RoomRegistry.cs).
// Replies come back on a later frame, as they would over the network. Event codes passed to the
// MasterEvent callback: 3 = host registered, 4 = failed to connect to the master server,
// 5 = host list received.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkMasterClient : MonoBehaviour
{
	private const int EventRegistrationSucceeded = 3;
	private const int EventConnectionFailed = 4;
	private const int EventHostListReceived = 5;

	/// <summary>
	/// The master server: the rooms file. Its folder must exist, or the master server is unreachable
	/// (the default folder is created on first use). Set by the start's --master option.
	/// </summary>
	public static string registryPath = DefaultRegistryPath();

	public static NetworkMasterClient singleton;

	public bool isConnected { get; private set; }

	private MasterEvent onEvent;
	private MasterConnectedEvent onConnected;
	private readonly Queue<Action> replies = new Queue<Action>();
	private MasterMsgTypes.Room[] hostList;

	/// <summary>The room this process registered, or null.</summary>
	private string registeredUUID;
	private int playerCount;

	private static string DefaultRegistryPath()
	{
		return Path.Combine(Path.GetTempPath(), "fogmaster", "rooms.json");
	}

	public void Awake()
	{
		singleton = this;
		// The menu scene still uses the client after the start-up scene is gone.
		DontDestroyOnLoad(gameObject);
	}

	public void Update()
	{
		// A room lives only while its host runs a server.
		if (registeredUUID != null && !NetworkServer.active)
		{
			Unregister();
		}
		int count = replies.Count;
		for (int i = 0; i < count && replies.Count > 0; i++)
		{
			replies.Dequeue()();
		}
	}

	public void OnDestroy()
	{
		Unregister();
		if (singleton == this)
		{
			singleton = null;
		}
	}

	public void InitializeClient(MasterEvent par1, MasterConnectedEvent par2)
	{
		onEvent = par1;
		onConnected = par2;
		if (isConnected)
		{
			return;
		}
		string folder = Path.GetDirectoryName(Path.GetFullPath(registryPath));
		if (registryPath == DefaultRegistryPath())
		{
			Directory.CreateDirectory(folder);
		}
		if (Directory.Exists(folder))
		{
			isConnected = true;
			replies.Enqueue(() => { if (onConnected != null) onConnected(0); });
		}
		else
		{
			SendEvent(EventConnectionFailed);
		}
	}

	public void ResetClient()
	{
		Unregister();
		isConnected = false;
		replies.Clear();
		hostList = null;
	}

	public void RegisterHost(string par1, bool par2, int par3, int par4, string par5)
	{
		if (!isConnected)
		{
			SendEvent(EventConnectionFailed);
			return;
		}
		MasterMsgTypes.Room room = new MasterMsgTypes.Room();
		room.UUID = registeredUUID ?? Guid.NewGuid().ToString();
		room.comment = par1;
		// Clients connect to the address the server is bound to; an unbound server is reached over
		// this machine's loopback.
		room.hostIp = (string.IsNullOrEmpty(par5) || par5 == "0.0.0.0" || par5 == "::") ? "127.0.0.1" : par5;
		room.connectionIp = room.hostIp;
		room.hostPort = par4;
		room.playerCount = playerCount;
		room.playerLimit = par3;
		room.version = SettingsManager.GAME_VERSION;
		room.official = !string.IsNullOrEmpty(SettingsManager.SERVER_OFFICIAL);
		RoomRegistry.Entry entry = RoomRegistry.NewEntry(room);
		if (!Write(rooms =>
		{
			rooms.RemoveAll(e => e.room.UUID == room.UUID);
			rooms.Add(entry);
		}))
		{
			return;
		}
		if (registeredUUID == null)
		{
			AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
		}
		registeredUUID = room.UUID;
		SendEvent(EventRegistrationSucceeded);
	}

	public void UpdateHostInformation(int par1)
	{
		playerCount = par1;
		if (registeredUUID == null)
		{
			return;
		}
		string uuid = registeredUUID;
		Write(rooms =>
		{
			RoomRegistry.Entry own = rooms.Find(e => e.room.UUID == uuid);
			if (own != null)
			{
				own.room.playerCount = par1;
			}
		});
	}

	/// <summary>Asks for every room; PollHostList gives them once the reply has come.</summary>
	public void RequestHostList(int par1)
	{
		List<RoomRegistry.Entry> rooms = ReadRooms();
		if (rooms == null)
		{
			return;
		}
		MasterMsgTypes.Room[] list = rooms.ConvertAll(e => e.room).ToArray();
		replies.Enqueue(() =>
		{
			hostList = list;
			if (onEvent != null) onEvent(EventHostListReceived);
		});
	}

	public MasterMsgTypes.Room[] PollHostList()
	{
		return hostList;
	}

	public void ClearHostList()
	{
		hostList = null;
	}

	/// <summary>Asks for one room again; the callback gets it unless the room is gone.</summary>
	public void RequestHostInformation(string par1, MasterHostRefresh par2)
	{
		List<RoomRegistry.Entry> rooms = ReadRooms();
		RoomRegistry.Entry found = rooms == null ? null : rooms.Find(e => e.room.UUID == par1);
		if (found != null && par2 != null)
		{
			MasterMsgTypes.Room room = found.room;
			replies.Enqueue(() => par2(room));
		}
	}

	private List<RoomRegistry.Entry> ReadRooms()
	{
		if (!isConnected)
		{
			return null;
		}
		try
		{
			return RoomRegistry.Read(registryPath);
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
		{
			LoseConnection();
			return null;
		}
	}

	private bool Write(Action<List<RoomRegistry.Entry>> change)
	{
		try
		{
			RoomRegistry.Change(registryPath, change);
			return true;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
		{
			LoseConnection();
			return false;
		}
	}

	/// <summary>The master server cannot be reached any more.</summary>
	private void LoseConnection()
	{
		isConnected = false;
		SendEvent(EventConnectionFailed);
	}

	private void SendEvent(int code)
	{
		replies.Enqueue(() => { if (onEvent != null) onEvent(code); });
	}

	private void Unregister()
	{
		if (registeredUUID == null)
		{
			return;
		}
		string uuid = registeredUUID;
		registeredUUID = null;
		AppDomain.CurrentDomain.ProcessExit -= OnProcessExit;
		try
		{
			RoomRegistry.Change(registryPath, rooms => rooms.RemoveAll(e => e.room.UUID == uuid));
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
		{
			// The registry is gone; so is the room.
		}
	}

	private void OnProcessExit(object sender, EventArgs e)
	{
		Unregister();
	}
}
