/*
 * Sets up the shared UNET NetworkManager, connects to the master server list, and then acts as
 * either a client or a dedicated server. A client loads the menu scene and, while connected to a
 * remote host, sends a ping message once per second. A server starts from the master-connected
 * callback, which the failure event also reaches: it loads and applies the server config,
 * registers the ping handler and starts serving. When the scene with build index 2 loads, the host
 * is listed publicly if configured. A 0.1-second repeating poll counts objects tagged Player and
 * reports changes to the master server.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

/// <summary>
/// Persists across scene loads. As a client it loads the menu; as a server it starts once the
/// master server connection succeeds or fails.
/// </summary>
public class CDNetworkManager : MonoBehaviour {
    /// <summary>
    /// Copied into SettingsManager.GAME_VERSION in Awake, so a value set in the inspector is the
    /// one published.
    /// </summary>
    public string VERSION = "BETA v0.1.3";
    
    /// <summary>
    /// True takes the client path (menu scene, pings); false lets the master server callbacks start
    /// a server.
    /// </summary>
    public bool isClient = true;
    public bool isTesting;

    /// <summary>
    /// The client's Send and the server's RegisterHandler both use this id, so the two sides must
    /// agree on it.
    /// </summary>
    private short msgPingId = 200;
    public static CDNetworkManager singleton;

    private int playerCount;
    /// <summary>
    /// Seconds collected since the last ping; it is set back to 0 on each send.
    /// </summary>
    private float tickPing;

    public void Awake()
    {
        // Each new instance overwrites this, and DontDestroyOnLoad keeps the object alive through
        // scene changes.
        singleton = this;
        SettingsManager.GAME_VERSION = VERSION;
        DontDestroyOnLoad(gameObject);
        Application.runInBackground = true;
    }

    public void Start()
    {
        NetworkManager netManager = NetworkManager.singleton;
        netManager.onlineScene = isTesting ? "testing" : "map";
        // These transport settings are made here, before StartServer, which only runs later from
        // the master server callbacks.
        netManager.connectionConfig.AcksType = ConnectionAcksType.Acks64;
        netManager.connectionConfig.MaxCombinedReliableMessageCount = 15;
        netManager.connectionConfig.MaxCombinedReliableMessageSize = 150;
        NetworkMasterClient.singleton.InitializeClient(new MasterEvent(OnMasterServerEvent), new MasterConnectedEvent(OnMasterServerConnected));
        if (isClient)
        {
            SceneManager.LoadScene("menu");
        }
        // The first poll runs at once, then every 0.1 seconds, for both roles.
        InvokeRepeating("UpdatePlayerCount", 0.0f, 0.1f);
    }

    public void Update()
    {
        NetworkClient myClient = NetworkManager.singleton.client;

        // Server list tick.
        if (isClient && myClient != null && myClient.isConnected && !NetworkServer.active)
        {
            // At 60 fps each frame adds about 0.0167, so about 60 frames pass before a ping; any
            // overshoot is dropped when the value is reset.
            tickPing += Time.deltaTime;
            if (tickPing >= 1f)
            {
                myClient.Send(msgPingId, new PingHost());
                tickPing = 0f;
            }
        }
    }

    // Server.
    public void CheckConnection()
    {
        // Acts only when a master client exists and is disconnected; it resets the client before
        // registering the same two callbacks again.
        if (NetworkMasterClient.singleton != null && !NetworkMasterClient.singleton.isConnected)
        {
            NetworkMasterClient.singleton.ResetClient();
            NetworkMasterClient.singleton.InitializeClient(new MasterEvent(OnMasterServerEvent), new MasterConnectedEvent(OnMasterServerConnected));
        }
    }

    // Server.
    public void OnMasterServerConnected(int par1)
    {
        if (!isClient)
        {
            // The server is started only outside the build index 2 scene; a later callback there
            // only re-registers the public host.
            if (SceneManager.GetActiveScene().buildIndex != 2)
            {
                NetworkManager netManager = NetworkManager.singleton;
                print("Loading Server Config");
                SettingsManager.LoadServerConfig();
                print("Applying Server Config");
                SettingsManager.ApplyServerConfig(netManager);
                // Subscribes before StartServer so that the scene load which follows reaches
                // OnSceneLoaded.
                SceneManager.sceneLoaded += OnSceneLoaded;
                NetworkServer.RegisterHandler(msgPingId, OnPingReceived);
                print("Starting Server...");
                netManager.StartServer();
            }
            else if (SettingsManager.SERVER_PUBLIC)
            {
                RegisterHostToMasterServer();
            }
        }
    }

    // Server.
    public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (!isClient)
        {
            print("Server Loaded!");
            if (scene.buildIndex == 2 && SettingsManager.SERVER_PUBLIC)
            {
                RegisterHostToMasterServer();
            }
        }
    }

    // Server.
    private void RegisterHostToMasterServer()
    {
        print("Registering Server with Master Server List");
        NetworkManager netManager = NetworkManager.singleton;
        NetworkMasterClient.singleton.RegisterHost(netManager.matchName, false, netManager.maxConnections, netManager.networkPort, netManager.serverBindAddress);
    }

    // Server.
    public void OnMasterServerEvent(int evt)
    {
        // Event 5 returns at once; only event 4 leads to any action here.
        if (evt == 5)
        {
            return;
        }
        if (evt == 3)
        {
        }
        if (evt == 4)
        {
            print("Failed to connect to the Master Server. Opening server anyway.");
            // Starts the server as a connection would; a server already in the map stays as it is.
            if (SceneManager.GetActiveScene().buildIndex != 2)
            {
                OnMasterServerConnected(evt);
            }
        }
    }

    // Server.
    public void UpdatePlayerCount()
    {
        // Counts the active objects tagged Player, and the master server is updated only when that
        // number changes.
        int tempCount = GameObject.FindGameObjectsWithTag("Player").Length;
        if (playerCount != tempCount)
        {
            NetworkMasterClient.singleton.UpdateHostInformation(tempCount);
            playerCount = tempCount;
        }
    }

    private void OnPingReceived(NetworkMessage par1)
    {}

    /// <summary>
    /// Has no fields; the receiver relies on msgPingId alone.
    /// </summary>
    public class PingHost : MessageBase {}
}
