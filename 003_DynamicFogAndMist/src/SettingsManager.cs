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
		// With no file, only defaults are written into memory; nothing is saved, isClientLoaded
		// stays false and nothing is applied.
		if (!File.Exists("CraftingDead/client.properties"))
		{
			theSettings.Put("antiAliasing", 3);
			theSettings.Put("quality", 4);
			theSettings.Put("toggleAmbience", (object)true);
			theSettings.Put("togglePostProcessing", (object)true);
			theSettings.Put("showNametag", (object)true);
			theSettings.Put("showHUD", (object)true);
			theSettings.Put("mouseSens", 100);
			return;
		}
		isClientLoaded = true;
		// Replaces the whole settings object, so keys missing from the file read as defaults and
		// lose the values set above.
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
		// Overwrites the file rather than appending; the directory must exist first.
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
		int asInt = (int)theSettings["display"];
		// Display index counts from the end of the resolution list, so 0 picks the last entry; an
		// index past the list length throws.
		int width = Screen.resolutions[Screen.resolutions.Length - 1 - asInt].width;
		int height = Screen.resolutions[Screen.resolutions.Length - 1 - asInt].height;
		int num = (int)theSettings["screen"];
		// Only screen mode 1 runs windowed; every other value requests fullscreen.
		Screen.SetResolution(width, height, num != 1);
		QualitySettings.SetQualityLevel(theSettings["quality"].AsInt);
		TEMP_QUALITY = theSettings["quality"].AsInt;
		int asInt2 = theSettings["antiAliasing"].AsInt;
		// Maps setting 0..3 to 0, 2, 4 or 8 samples; any value above 2, including out-of-range
		// ones, gives 8.
		QualitySettings.antiAliasing = ((asInt2 == 0) ? 0 : ((asInt2 == 1) ? 2 : ((asInt2 == 2) ? 4 : 8)));
		QualitySettings.vSyncCount = (theSettings["toggleVsync"].AsBool ? 1 : 0);
		// Volume is stored as a whole percentage, e.g. 75 becomes 0.75.
		float volume = (float)theSettings["volume"].AsInt / 100f;
		AudioListener.volume = volume;
		TOGGLE_BLOOD = theSettings["toggleBlood"].AsBool;
		TOGGLE_BOBBING = theSettings["toggleBobbing"].AsBool;
		TOGGLE_GRASS = theSettings["toggleGrass"].AsBool;
		TOGGLE_AMBIENCE = theSettings["toggleAmbience"].AsBool;
		TOGGLE_POSTPROCESSING = theSettings["togglePostProcessing"].AsBool;
		DISTANCE_CHUNK = LimitToRange(theSettings["distanceChunk"].AsInt, 8, 30);
		DISTANCE_SHADOW = LimitToRange(theSettings["distanceShadow"].AsInt, 5, 160);
		// Clamped to 1..200 then scaled, so a stored 100 gives 1.0 and 0 gives 0.01.
		MOUSE_SENSITIVITY = (float)LimitToRange(theSettings["mouseSens"].AsInt, 1, 200) / 100f;
		QualitySettings.shadowDistance = DISTANCE_SHADOW;
	}

	public static void LoadServerConfig()
	{
		// A missing file gets defaults written to disk; start options apply to this run on either
		// path.
		if (!File.Exists("server.properties"))
		{
			theServerConfig.Put("name", (object)"My Server");
			theServerConfig.Put("address", (object)string.Empty);
			theServerConfig.Put("port", 47221);
			theServerConfig.Put("slots", 16);
			theServerConfig.Put("public", (object)false);
			theServerConfig.Put("zombies", (object)true);
			theServerConfig.Put("official", (object)string.Empty);
			SaveServerConfig();
			ReadCommandLineArguments();
		}
		else
		{
			theServerConfig = (JSONObject)JSON.Parse(File.ReadAllText("server.properties"));
			// Start options override file values, and the slot cap below is applied after them.
			ReadCommandLineArguments();
			if (theServerConfig["slots"].AsInt > 16)
			{
				theServerConfig.Put("slots", 16);
			}
		}
	}

	public static void ReadCommandLineArguments()
	{
		string[] commandLineArgs = System.Environment.GetCommandLineArgs();
		for (int i = 0; i < commandLineArgs.Length; i++)
		{
			if (commandLineArgs[i] == "-servername")
			{
				// Underscores stand in for spaces so a multi-word name fits in one argument.
				string text = commandLineArgs[i + 1].Replace("_", " ");
				MonoBehaviour.print("Start Argument: Server Name = " + text);
				theServerConfig.Put("name", (object)text);
			}
			if (commandLineArgs[i] == "-serveraddress")
			{
				string text2 = commandLineArgs[i + 1];
				MonoBehaviour.print("Start Argument: Server Address = " + text2);
				theServerConfig.Put("address", (object)text2);
			}
			if (commandLineArgs[i] == "-serverport")
			{
				// A flag given as the last argument, or a non-numeric value, throws here.
				int num = int.Parse(commandLineArgs[i + 1]);
				MonoBehaviour.print("Start Argument: Server Port = " + num);
				theServerConfig.Put("port", int.Parse(commandLineArgs[i + 1]));
			}
			if (commandLineArgs[i] == "-serverslots")
			{
				int num2 = int.Parse(commandLineArgs[i + 1]);
				MonoBehaviour.print("Start Argument: Server Slots = " + num2);
				theServerConfig.Put("slots", num2);
			}
			if (commandLineArgs[i] == "-serverpublic")
			{
				bool flag = bool.Parse(commandLineArgs[i + 1]);
				MonoBehaviour.print("Start Argument: Server Public = " + flag);
				theServerConfig.Put("public", (object)flag);
			}
			if (commandLineArgs[i] == "-serverzombies")
			{
				bool flag2 = bool.Parse(commandLineArgs[i + 1]);
				MonoBehaviour.print("Start Argument: Server Zombies = " + flag2);
				theServerConfig.Put("zombies", (object)flag2);
			}
		}
	}

	public static void SaveServerConfig()
	{
		StringBuilder stringBuilder = new StringBuilder();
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
		// Repeats the 16-slot cap in case the config changed after loading.
		if (theServerConfig["slots"].AsInt > 16)
		{
			theServerConfig.Put("slots", 16);
		}
		par1.matchName = theServerConfig["name"];
		par1.networkPort = theServerConfig["port"].AsInt;
		par1.maxConnections = theServerConfig["slots"].AsInt;
		string text = theServerConfig["address"];
		// Addresses shorter than two characters, including the empty default, leave the server on
		// its default binding.
		if (text != null && text.Length >= 2)
		{
			par1.serverBindAddress = text;
			par1.serverBindToIP = true;
			MonoBehaviour.print("Binded IP Address: " + text);
		}
		SERVER_PUBLIC = theServerConfig["public"].AsBool;
		SERVER_ZOMBIES = theServerConfig["zombies"].AsBool;
		SERVER_OFFICIAL = theServerConfig["official"];
	}

	/// <summary>
	/// Returns value clamped to the inclusive range, e.g. (40, 8, 30) gives 30; assumes minimum is
	/// no greater than maximum.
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
