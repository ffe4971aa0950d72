/*
 * Reads the Steam user ID and persona name at startup and registers an overlay callback; a client
 * quits if Steam is not initialized. Quitting is deferred: QuitGame sets a flag, and Update calls
 * Application.Quit once more than 0.3 seconds have passed.
 */
using Steamworks;
using System;
using UnityEngine;

public class ClientManager : MonoBehaviour 
{
	private static CSteamID STEAM_ID;
	private static string USER_NAME = null;
	protected Callback<GameOverlayActivated_t> callback_GameOverlayActive;

	void Start () 
	{
		if (SteamManager.Initialized)
		{
			callback_GameOverlayActive = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);

			STEAM_ID = SteamUser.GetSteamID();
			USER_NAME = SteamFriends.GetPersonaName();
		}
		else
		{
			print("Steam Failed to Load!");
			if (CDNetworkManager.singleton.isClient)
			{
				QuitGame();
			}
		}
	}

	private bool exit;
	private float exitTimer;
	void Update () 
	{
		if (exit)
		{
			exitTimer += Time.deltaTime;
			if (exitTimer > 0.3f)
			{
				Exit();
			}
		}
	}

	public void OnDestroy()
	{

	}

	private void OnGameOverlayActivated(GameOverlayActivated_t par1)
	{
		if (par1.m_bActive != 0)
		{
			print("Steam Opened");
		}
		else
		{
			print("Steam Closed");
		}
	}

	public void QuitGame()
	{
		exit = true;
	}

	private void Exit()
	{
		Application.Quit();
	}

	public static string GetUsername()
	{
		if (USER_NAME == null)
		{
			// Without a Steam name, a random fallback is made once and cached. Random.Range with
			// ints excludes 64, so names run from "Player00" to "Player063".
			USER_NAME = "Player0" + UnityEngine.Random.Range(0, 64);
		}
		return USER_NAME;
	}

	public static CSteamID GetSteamID()
	{
		return STEAM_ID;
	}

	public static ClientManager Instance()
	{
		if (GameObject.FindGameObjectWithTag("GameManager") == null)
		{
			return null;
		}
		return GameObject.FindGameObjectWithTag("GameManager").GetComponent<ClientManager>();
	}
}
