/*
 * Checks start-up and the main menu by booting the game into the menu scene in a fresh temp
 * folder, then reading the printed log, the screen text, which panels GameObject.Find can see and
 * whether EngineHost was asked to quit. Tests that enter the map go through the New Game or Play
 * controls and use WaitForPlayer to run frames until the local player exists, and QuitToMenu to
 * leave through the pause menu. The options test starts a second game in the same folder to show
 * saved settings being read back.
 */
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class MenuTests
{
	const string Menus = "Canvas/Panel Menus/";

	[Fact]
	public void G1_StartUpReadsUserAndLoadsMenu()
	{
		Game.Boot();
		Assert.Equal("BETA v0.1.3", SettingsManager.GAME_VERSION);
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		Assert.Equal("Tester", ClientManager.GetUsername());
		// The master server is the rooms file that Boot points to in the temp folder.
		Assert.True(NetworkMasterClient.singleton.isConnected);
		Assert.False(EngineHost.quitRequested);
	}

	[Fact]
	public void G1_ClientWithoutSignInQuits()
	{
		// Game.Boot removes this flag and drops the user arguments; the 30 frames give the quit
		// time to come through.
		Game.Boot("--no-user");
		EngineHost.RunFrames(30);
		Assert.Contains("Steam Failed to Load!", Game.log.ToString());
		Assert.True(EngineHost.quitRequested);
	}

	[Fact]
	public void G2_HomeShowsDownloadedNews()
	{
		Game.Boot();
		string screen = Game.Do("frames 5", "screen");
		Assert.Contains("Wave 2 is out", screen);
		Assert.Contains("v0.1.3 new guns", screen);
	}

	[Fact]
	public void G2_FailedFetchIsLoggedAndMenuStillWorks()
	{
		// Nothing listens on port 1 here, so all three downloads fail, yet the menu must still
		// open other panels.
		Game.Boot("--web-host", "127.0.0.1:1");
		string log = Game.log.ToString();
		Assert.Contains("Failed to retrieve the News :(", log);
		Assert.Contains("Failed to retrieve the Changelog :(", log);
		Assert.Contains("Failed to retrieve client info :(", log);
		Assert.DoesNotContain("Loading...", Game.Do("screen"));
		Game.Do("click Canvas/Panel Buttons/Button Multiplayer", "frames 2");
		Assert.NotNull(GameObject.Find(Menus + "Server List"));
	}

	[Fact]
	public void G3_MenuButtonsSwitchPanelsAndExitQuits()
	{
		Game.Boot();
		Assert.NotNull(GameObject.Find(Menus + "Home"));
		Game.Do("click Canvas/Panel Buttons/Button Multiplayer", "frames 2");
		Assert.Null(GameObject.Find(Menus + "Home"));
		Assert.Contains("Text Server Name: No Selected Server", Game.Do("screen"));
		Game.Do("click Canvas/Panel Buttons/Button Options", "frames 2");
		Assert.Null(GameObject.Find(Menus + "Server List"));
		Assert.NotNull(GameObject.Find(Menus + "Options/Tab General"));
		Game.Do("click Canvas/Panel Buttons/Button Home", "frames 2");
		Assert.Null(GameObject.Find(Menus + "Options"));
		Assert.NotNull(GameObject.Find(Menus + "Home"));
		// Closing the options saved them.
		Assert.True(File.Exists("CraftingDead/client.properties"));
		Game.Do("click Canvas/Panel Buttons/Button Exit", "frames 30");
		Assert.Contains("Good Bye...", Game.log.ToString());
		Assert.True(EngineHost.quitRequested);
	}

	[Fact]
	public void G4_OptionsAreSavedAppliedAndReadAtNextStart()
	{
		Game.Boot();
		Game.Do("click Canvas/Panel Buttons/Button Options", "frames 2");
		// The slider's 50 becomes a sensitivity of 0.5 in the game, while the file keeps the raw
		// 50 under mouseSens.
		Game.Do("set " + Menus + "Options/Tab General/Slider Mouse Sensitivity 50");
		Game.Do("set " + Menus + "Options/Tab General/Toggle Blood false");
		Game.Do("click " + Menus + "Options/Button Video", "set " + Menus + "Options/Tab Video/Dropdown Quality 2");
		Game.Do("click " + Menus + "Options/Button Apply", "frames 2");
		Assert.Equal(0.5f, SettingsManager.MOUSE_SENSITIVITY);
		Assert.False(SettingsManager.TOGGLE_BLOOD);
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(50, JSON.Parse(File.ReadAllText("CraftingDead/client.properties"))["mouseSens"].AsInt);

		// The next start-up in the same folder.
		Game.NewProcess();
		GameStart.Boot(new[] { "--user", "Tester", "--master", Path.Combine(Game.folder, "rooms.json"), "--web-host", Game.webHost });
		EngineHost.RunFrames(5);
		Assert.Equal(0.5f, SettingsManager.MOUSE_SENSITIVITY);
		Assert.False(SettingsManager.TOGGLE_BLOOD);
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Game.Do("click Canvas/Panel Buttons/Button Options", "frames 2");
		Assert.Equal(50f, GameObject.Find(Menus + "Options/Tab General/Slider Mouse Sensitivity").GetComponent<Slider>().value);
	}

	[Fact]
	public void G5_NewGameClearsSaveAndContinueLoadsIt()
	{
		EntityPlayer player = Game.NewGame();
		Assert.Equal("map", SceneManager.GetActiveScene().name);
		// The player stands on the ground at the map's start position; a saved one wins on Continue.
		Assert.Equal(SceneMap.spawn, player.transform.position);
		player.health = 42;
		player.transform.position = SceneMap.spawn + new Vector3(5f, 0f, 5f);
		QuitToMenu();
		Assert.True(File.Exists(SavedDataManager.GetPlayerFile("Tester")));

		// Item 1 of the Play dropdown loads the saved player, giving back the health and position
		// set before quitting.
		Game.Do("set Canvas/Panel Buttons/Dropdown Play 1");
		player = WaitForPlayer();
		Assert.Equal(42, player.health);
		Assert.Equal(SceneMap.spawn + new Vector3(5f, 0f, 5f), player.transform.position);
		QuitToMenu();

		Game.Do("click Canvas/Panel Buttons/Button New Game");
		player = WaitForPlayer();
		Assert.Equal(100, player.health);
		Assert.Equal(SceneMap.spawn, player.transform.position);
		// Starting a new game deletes the save file, and the player gets the full 100 health and
		// the start position again.
		Assert.False(File.Exists(SavedDataManager.GetPlayerFile("Tester")));
	}

	[Fact]
	public void G5_ConnectionLostWhileLoadingReturnsToTheHomeMenu()
	{
		Game.Boot();
		// A host whose map is not there yet, and no player to spawn: the menu stays while it loads.
		NetworkManager.singleton.onlineScene = "";
		NetworkManager.singleton.playerPrefab = null;
		Game.Do("click Canvas/Panel Buttons/Button New Game", "frames 2");
		string screen = Game.Do("screen");
		Assert.Contains("Loading...", screen);
		Assert.DoesNotContain("Button New Game", screen);
		// Stopping the host stands for the lost connection, after which the home panel and its
		// news must come back.
		NetworkManager.singleton.StopHost();
		Game.Do("frames 2");
		screen = Game.Do("screen");
		Assert.DoesNotContain("Loading...", screen);
		Assert.Contains("Canvas/Panel Buttons/Button New Game/Text: New Game", screen);
		Assert.Contains("Wave 2 is out", screen);
	}

	/// <summary>
	/// Leaves the map through the pause menu and requires the network server to be stopped, so the
	/// next step starts from a clean menu.
	/// </summary>
	static void QuitToMenu()
	{
		Game.Do("press Pause", "click GUI/Pause Menu/Button Quit", "frames 5");
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		Assert.False(NetworkServer.active);
	}

	/// <summary>
	/// Runs up to 200 frames until the local player exists, then 10 more so it is set up before
	/// tests read it.
	/// </summary>
	static EntityPlayer WaitForPlayer()
	{
		for (int i = 0; i < 200 && EntityPlayer.localEntityPlayer == null; i++)
		{
			EngineHost.RunFrame();
		}
		EngineHost.RunFrames(10);
		Assert.NotNull(EntityPlayer.localEntityPlayer);
		return EntityPlayer.localEntityPlayer;
	}

	[Fact]
	public void G33_NameTagsCursorMenuCameraAndFading()
	{
		Game.Boot();
		Assert.True(Cursor.visible);
		Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
		Transform cam = Camera.main.transform;
		Quaternion before = cam.rotation;
		Image fade = GameObject.Find("Canvas/Image Fade").GetComponent<Image>();
		// The fade image starts almost opaque and is clear after 3 seconds, while the menu camera
		// keeps turning; it is gone after 2.5 more.
		Assert.True(fade.color.a > 0.9f);
		EngineHost.RunSeconds(3);
		Assert.True(fade.color.a < 0.1f);
		Assert.NotEqual(before, cam.rotation);
		EngineHost.RunSeconds(2.5f);
		Assert.Null(GameObject.Find("Canvas/Image Fade"));

		Game.Do("click Canvas/Panel Buttons/Button New Game");
		EntityPlayer player = WaitForPlayer();
		Assert.False(Cursor.visible);
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Game.Do("press Pause", "frames 2");
		Assert.True(Cursor.visible);
		Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
		Assert.False(player.transform.Find("NameTag").gameObject.activeSelf);

		// Another player's object as the host sees it: its tag shows its name.
		GameObject other = (GameObject)Object.Instantiate(NetworkManager.singleton.playerPrefab, new Vector3(3f, 0f, 3f), Quaternion.identity);
		other.GetComponent<EntityPlayer>().USERNAME = "Zoe";
		NetworkServer.Spawn(other);
		EngineHost.RunFrames(3);
		Transform tag = other.transform.Find("NameTag");
		Assert.True(tag.gameObject.activeSelf);
		Assert.Equal("Zoe", tag.GetComponentInChildren<TextMesh>().text);
	}
}
