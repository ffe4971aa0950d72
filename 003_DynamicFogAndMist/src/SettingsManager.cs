/*
 * Holds client and server settings as static JSON objects and copies chosen values into static
 * fields. Client settings load from CraftingDead/client.properties. ApplyClientSettings then
 * pushes them into Unity's screen, quality and audio settings and into chat, and
 * SaveClientConfigSettings writes them back as indented JSON. Server settings come from
 * server.properties, or from defaults that get saved. Command-line options then overwrite them,
 * and ApplyServerConfig copies them into a NetworkManager and the SERVER_ fields.
 */
using System.IO;
using System.Text;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class SettingsManager
{
	public static string GAME_VERSION = "BETA v0.1.1";

	public static JSONObject theSettings = new JSONObject();

	public static JSONObject theServerConfig = new JSONObject();

	public static bool TOGGLE_BLOOD = true;

	public static bool TOGGLE_BOBBING = true;

	public static bool TOGGLE_GRASS = true;

	public static bool TOGGLE_AMBIENCE = true;

	public static bool TOGGLE_POSTPROCESSING = true;

	public static int DISTANCE_CHUNK = 17;

	public static int DISTANCE_SHADOW = 75;

	public static float MOUSE_SENSITIVITY = 1f;

	public static int TEMP_QUALITY = 4;

	public static bool isClientLoaded = false;

	public static bool SERVER_PUBLIC = true;

	public static bool SERVER_ZOMBIES = true;

	public static string SERVER_OFFICIAL = string.Empty;

	public static void LoadClientConfigSettings()
	{
		if (!Directory.Exists("CraftingDead"))
		{
			Directory.CreateDirectory("CraftingDead");
		}
		// With no file, defaults go only into memory. isClientLoaded stays false,
		// ApplyClientSettings is not called, and the static fields keep their initial values.
		if (!File.Exists("CraftingDead/client.properties"))
		{
			theSettings.Put("antiAliasing", 3);
			theSettings.Put("quality", 4);
			theSettings.Put("toggleAmbience", true);
			theSettings.Put("togglePostProcessing", true);
			theSettings.Put("showNametag", true);
			theSettings.Put("showHUD", true);
			theSettings.Put("mouseSens", 100);
			return;
		}
		isClientLoaded = true;
		// Replaces the whole object; the cast throws if the parsed root is not a JSON object.
		theSettings = (JSONObject)JSON.Parse(File.ReadAllText("CraftingDead/client.properties"));
		ApplyClientSettings();
	}

	public static void SaveClientConfigSettings()
	{
		if (!Directory.Exists("CraftingDead"))
		{
			Directory.CreateDirectory("CraftingDead");
		}
		StringBuilder stringBuilder = new StringBuilder();
		// StreamWriter replaces any existing file; the indented JSON text is built first and then
		// copied one character at a time.
		StreamWriter streamWriter = new StreamWriter("CraftingDead/client.properties");
		theSettings.WriteToStringBuilder(stringBuilder, 0, 4, JSONTextMode.Indent);
		for (int i = 0; i < stringBuilder.Length; i++)
		{
			streamWriter.Write(stringBuilder[i]);
		}
		streamWriter.Close();
	}

	public static void ApplyClientSettings()
	{
		ChatManager.maxCachedMessages = theSettings["chatCachedSize"].AsInt;
		// display counts back from the end of Screen.resolutions, so 0 picks the last listed
		// resolution and 1 the one before it.
		int displayIndex = theSettings["display"];
		int width = Screen.resolutions[Screen.resolutions.Length - 1 - displayIndex].width;
		int height = Screen.resolutions[Screen.resolutions.Length - 1 - displayIndex].height;
		int screenMode = theSettings["screen"];
		// Every screen value except 1 asks for fullscreen.
		Screen.SetResolution(width, height, screenMode != 1);
		QualitySettings.SetQualityLevel(theSettings["quality"].AsInt);
		TEMP_QUALITY = theSettings["quality"].AsInt;
		int antiAliasing = theSettings["antiAliasing"].AsInt;
		// Maps the stored index to a sample count: 0 gives 0, 1 gives 2, 2 gives 4, and any other
		// value gives 8.
		QualitySettings.antiAliasing = ((antiAliasing == 0) ? 0 : ((antiAliasing == 1) ? 2 : ((antiAliasing == 2) ? 4 : 8)));
		QualitySettings.vSyncCount = (theSettings["toggleVsync"].AsBool ? 1 : 0);
		// Volume is stored as a percentage, so 75 becomes 0.75.
		AudioListener.volume = theSettings["volume"].AsInt / 100f;
		TOGGLE_BLOOD = theSettings["toggleBlood"].AsBool;
		TOGGLE_BOBBING = theSettings["toggleBobbing"].AsBool;
		TOGGLE_GRASS = theSettings["toggleGrass"].AsBool;
		TOGGLE_AMBIENCE = theSettings["toggleAmbience"].AsBool;
		TOGGLE_POSTPROCESSING = theSettings["togglePostProcessing"].AsBool;
		// A stored distanceChunk of 40 becomes 30, and 3 becomes 8.
		DISTANCE_CHUNK = LimitToRange(theSettings["distanceChunk"].AsInt, 8, 30);
		DISTANCE_SHADOW = LimitToRange(theSettings["distanceShadow"].AsInt, 5, 160);
		// Clamped to 1..200 and then divided by 100, so the default of 100 gives 1.0 and 250 gives
		// 2.0.
		MOUSE_SENSITIVITY = LimitToRange(theSettings["mouseSens"].AsInt, 1, 200) / 100f;
		QualitySettings.shadowDistance = DISTANCE_SHADOW;
	}

	public static void LoadServerConfig()
	{
		// A missing file gets defaults written to disk; start options apply to this run on either
		// path.
		if (!File.Exists("server.properties"))
		{
			theServerConfig.Put("name", "My Server");
			theServerConfig.Put("address", string.Empty);
			theServerConfig.Put("port", 47221);
			theServerConfig.Put("slots", 16);
			theServerConfig.Put("public", false);
			theServerConfig.Put("zombies", true);
			theServerConfig.Put("official", string.Empty);
			// Defaults are saved before the arguments are read, so start options are not written
			// to server.properties.
			SaveServerConfig();
			ReadCommandLineArguments();
		}
		else
		{
			theServerConfig = (JSONObject)JSON.Parse(File.ReadAllText("server.properties"));
			ReadCommandLineArguments();
			// The cap runs after the command-line arguments, so a -serverslots value above 16 is
			// also cut here. On the defaults path the cap waits until ApplyServerConfig.
			if (theServerConfig["slots"].AsInt > 16)
			{
				theServerConfig.Put("slots", 16);
			}
		}
	}

	public static void ReadCommandLineArguments()
	{
		// Index 0 holds the program path. Each flag takes the next argument as its value.
		string[] commandLineArgs = System.Environment.GetCommandLineArgs();
		for (int i = 0; i < commandLineArgs.Length; i++)
		{
			if (commandLineArgs[i] == "-servername")
			{
				// Underscores become spaces, so "My_Server" gives "My Server".
				string serverName = commandLineArgs[i + 1].Replace("_", " ");
				MonoBehaviour.print("Start Argument: Server Name = " + serverName);
				theServerConfig.Put("name", serverName);
			}
			if (commandLineArgs[i] == "-serveraddress")
			{
				string serverAddress = commandLineArgs[i + 1];
				MonoBehaviour.print("Start Argument: Server Address = " + serverAddress);
				theServerConfig.Put("address", serverAddress);
			}
			if (commandLineArgs[i] == "-serverport")
			{
				// If a flag is the last argument, i + 1 is out of range and an
				// IndexOutOfRangeException is thrown. Non-numeric text makes int.Parse throw a
				// FormatException.
				int port = int.Parse(commandLineArgs[i + 1]);
				MonoBehaviour.print("Start Argument: Server Port = " + port);
				theServerConfig.Put("port", port);
			}
			if (commandLineArgs[i] == "-serverslots")
			{
				int slots = int.Parse(commandLineArgs[i + 1]);
				MonoBehaviour.print("Start Argument: Server Slots = " + slots);
				theServerConfig.Put("slots", slots);
			}
			if (commandLineArgs[i] == "-serverpublic")
			{
				// bool.Parse accepts only "true" or "false", ignoring case and surrounding
				// whitespace.
				bool isPublic = bool.Parse(commandLineArgs[i + 1]);
				MonoBehaviour.print("Start Argument: Server Public = " + isPublic);
				theServerConfig.Put("public", isPublic);
			}
			if (commandLineArgs[i] == "-serverzombies")
			{
				bool zombies = bool.Parse(commandLineArgs[i + 1]);
				MonoBehaviour.print("Start Argument: Server Zombies = " + zombies);
				theServerConfig.Put("zombies", zombies);
			}
		}
	}

	public static void SaveServerConfig()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// The path is relative to the working directory, so unlike the client save no folder is
		// needed.
		StreamWriter streamWriter = new StreamWriter("server.properties");
		theServerConfig.WriteToStringBuilder(stringBuilder, 0, 4, JSONTextMode.Indent);
		for (int i = 0; i < stringBuilder.Length; i++)
		{
			streamWriter.Write(stringBuilder[i]);
		}
		streamWriter.Close();
	}

	public static void ApplyServerConfig(NetworkManager par1)
	{
		// Applies the 16-slot cap again, which covers configs built from defaults plus
		// -serverslots.
		if (theServerConfig["slots"].AsInt > 16)
		{
			theServerConfig.Put("slots", 16);
		}
		par1.matchName = theServerConfig["name"];
		par1.networkPort = theServerConfig["port"].AsInt;
		par1.maxConnections = theServerConfig["slots"].AsInt;
		string address = theServerConfig["address"];
		// A bind address is set only when it has at least two characters, so the default empty
		// address leaves binding as it was.
		if (address != null && address.Length >= 2)
		{
			par1.serverBindAddress = address;
			par1.serverBindToIP = true;
			MonoBehaviour.print("Binded IP Address: " + address);
		}
		SERVER_PUBLIC = theServerConfig["public"].AsBool;
		SERVER_ZOMBIES = theServerConfig["zombies"].AsBool;
		// official is set only from the file or the empty default; ReadCommandLineArguments has no
		// flag for it.
		SERVER_OFFICIAL = theServerConfig["official"];
	}

	/// <summary>
	/// Checks the minimum first. If the minimum is above the maximum, values below it return the
	/// minimum and all others return the maximum; for example, min 10 and max 5 turn 7 into 10 and
	/// 12 into 5.
	/// </summary>
	public static int LimitToRange(int value, int inclusiveMinimum, int inclusiveMaximum)
	{
		if (value < inclusiveMinimum)
		{
			return inclusiveMinimum;
		}
		if (value > inclusiveMaximum)
		{
			return inclusiveMaximum;
		}
		return value;
	}
}
