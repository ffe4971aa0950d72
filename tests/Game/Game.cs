using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using Xunit;

[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection { }

/// <summary>
/// Boots the game through the start (GameStart) in a fresh temp folder, with a local web host
/// serving tests/Game/web and a master server file of its own; keeps what the game prints.
/// </summary>
public static class Game
{
	public static string folder;
	public static StringWriter log;
	static HttpListener web;
	public static string webHost;

	static Dictionary<FieldInfo, object> settings;

	/// <summary>
	/// The engine and the game's settings as a new process has them (tests change the settings'
	/// statics), with the same random numbers each time.
	/// </summary>
	public static void NewProcess()
	{
		EngineHost.Reset();
		if (settings == null)
		{
			settings = new Dictionary<FieldInfo, object>();
			foreach (FieldInfo field in typeof(SettingsManager).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (!field.IsLiteral && !field.IsInitOnly)
				{
					settings[field] = field.GetValue(null);
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> setting in settings)
		{
			setting.Key.SetValue(null, setting.Value);
		}
		SettingsManager.theSettings = new JSONObject();
		SettingsManager.theServerConfig = new JSONObject();
		UnityEngine.Random.InitState(1);
	}

	public static void Boot(params string[] extra)
	{
		NewProcess();
		folder = Path.Combine(Path.GetTempPath(), "fogtest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Directory.SetCurrentDirectory(folder);
		log = new StringWriter();
		Console.SetOut(log);
		StartWeb();
		string[] args = { "--user", "Tester", "--master", Path.Combine(folder, "rooms.json"), "--web-host", webHost };
		if (Array.IndexOf(extra, "--no-user") >= 0)
		{
			args = new[] { "--master", Path.Combine(folder, "rooms.json"), "--web-host", webHost };
			extra = Array.FindAll(extra, a => a != "--no-user");
		}
		string[] all = new string[args.Length + extra.Length];
		args.CopyTo(all, 0);
		extra.CopyTo(all, args.Length);
		GameStart.Boot(all);
		EngineHost.RunFrames(5);
	}

	public static string Do(params string[] lines)
	{
		string shown = "";
		foreach (string line in lines)
		{
			shown += GameStart.Do(line);
		}
		return shown;
	}

	/// <summary>Boots and starts a New Game from the menu; returns the local player.</summary>
	public static EntityPlayer NewGame()
	{
		Boot();
		Do("click Canvas/Panel Buttons/Button New Game");
		for (int i = 0; i < 200 && EntityPlayer.localEntityPlayer == null; i++)
		{
			EngineHost.RunFrame();
		}
		EngineHost.RunFrames(10);
		Assert.NotNull(EntityPlayer.localEntityPlayer);
		return EntityPlayer.localEntityPlayer;
	}

	static void StartWeb()
	{
		if (web != null)
		{
			return;
		}
		string root = Path.Combine(AppContext.BaseDirectory, "web");
		for (int port = 18600; web == null; port++)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try { listener.Start(); } catch (HttpListenerException) { continue; }
			web = listener;
			webHost = "127.0.0.1:" + port;
		}
		new Thread(() =>
		{
			while (true)
			{
				HttpListenerContext context = web.GetContext();
				string file = Path.Combine(root, Path.GetFileName(context.Request.Url.AbsolutePath));
				context.Response.StatusCode = File.Exists(file) ? 200 : 404;
				if (File.Exists(file))
				{
					byte[] data = File.ReadAllBytes(file);
					context.Response.OutputStream.Write(data, 0, data.Length);
				}
				context.Response.Close();
			}
		}) { IsBackground = true }.Start();
	}
}
