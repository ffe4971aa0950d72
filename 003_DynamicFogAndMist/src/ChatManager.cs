using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Chat and player list of the "map" scene. The server refreshes the names of the players and its
/// slot count every second and sends them to the clients.
/// </summary>
public class ChatManager : NetworkBehaviour {

	public static int maxCachedMessages = 50;
	public static ChatManager singleton;

	public string[] playersList = new string[0];
	public int playersMax;

	void Awake () {
		singleton = this;
	}

	void Start () {
		InvokeRepeating ("RefreshPlayersList", 0f, 1f);
	}

	void OnDestroy () {
		if(singleton == this){
			singleton = null;
		}
	}

	private void RefreshPlayersList () {
		if(!NetworkServer.active){
			return;
		}
		List<string> names = new List<string>();
		foreach(EntityPlayer player in Object.FindObjectsOfType<EntityPlayer>()){
			names.Add(player.USERNAME);
		}
		RpcPlayersList(string.Join("\n", names.ToArray()), NetworkManager.singleton.maxConnections);
	}

	[ClientRpc]
	private void RpcPlayersList(string par1, int par2){
		playersList = par1.Length > 0 ? par1.Split('\n') : new string[0];
		playersMax = par2;
	}
}
