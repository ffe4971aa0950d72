using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("game")]
public class ServerTests
{
	const string List = "Canvas/Panel Menus/Server List/";

	/// <summary>A dedicated server run through the built start, as its users run it.</summary>
	sealed class Server : IDisposable
	{
		Process process;
		StringBuilder output = new StringBuilder();

		public Server(string dir, string master, string properties, params string[] flags)
		{
			Directory.CreateDirectory(dir);
			if (properties != null)
			{
				File.WriteAllText(Path.Combine(dir, "server.properties"), properties);
			}
			ProcessStartInfo info = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Start.dll"), "--server", "--master", master })
			{
				info.ArgumentList.Add(arg);
			}
			foreach (string flag in flags)
			{
				info.ArgumentList.Add(flag);
			}
			process = Process.Start(info);
			process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			process.StandardInput.Close();
		}

		/// <summary>What the server printed, once it has printed text.</summary>
		public string Output(string text)
		{
			for (int i = 0; i < 100 && !Printed().Contains(text); i++)
			{
				Thread.Sleep(100);
			}
			return Printed();
		}

		string Printed() { lock (output) return output.ToString(); }

		public void Dispose()
		{
			process.Kill(true);
			process.WaitForExit();
		}
	}

	static string Properties(string name, int port, bool official, bool open = true)
	{
		return "{\"name\": \"" + name + "\", \"address\": \"\", \"port\": " + port + ", \"slots\": 8, \"public\": " + (open ? "true" : "false") + ", \"zombies\": true, \"official\": \"" + (official ? "yes" : "") + "\"}";
	}

	/// <summary>The rooms in the master server file once it holds count of them.</summary>
	static JsonArray WaitForRooms(string master, int count)
	{
		for (int i = 0; i < 600; i++)
		{
			try
			{
				JsonArray rooms = JsonNode.Parse(File.ReadAllText(master))["rooms"].AsArray();
				if (rooms.Count >= count)
				{
					return rooms;
				}
			}
			catch (Exception e) when (e is IOException || e is System.Text.Json.JsonException)
			{
			}
			Thread.Sleep(100);
		}
		throw new TimeoutException("no " + count + " rooms in " + master);
	}

	[Fact]
	public void G8_DedicatedServerAppliesFlagsAndRegisters()
	{
		string dir = Path.Combine(Path.GetTempPath(), "fogserver-" + Guid.NewGuid().ToString("N"));
		string master = Path.Combine(dir, "rooms.json");
		using (Server server = new Server(dir, master, Properties("File Name", 40100, false, false),
			"-servername", "Flag_Name", "-serverport", "40123", "-serverslots", "30", "-serverpublic", "true"))
		{
			JsonNode room = WaitForRooms(master, 1)[0]["room"];
			Assert.Equal("Flag Name", (string)room["comment"]);
			Assert.Equal(40123, (int)room["hostPort"]);
			Assert.Equal(16, (int)room["playerLimit"]);
			Assert.Equal("BETA v0.1.3", (string)room["version"]);
			Assert.False((bool)room["official"]);
			string printed = server.Output("Registering Server");
			Assert.Contains("Start Argument: Server Name = Flag Name", printed);
			Assert.Contains("Server Loaded!", printed);
		}
		// The first run, with no config yet, applies the flags too.
		master = Path.Combine(dir, "first", "rooms.json");
		using (Server server = new Server(Path.Combine(dir, "first"), master, null, "-servername", "First_Run", "-serverport", "40124", "-serverpublic", "true"))
		{
			JsonNode room = WaitForRooms(master, 1)[0]["room"];
			Assert.Equal("First Run", (string)room["comment"]);
			Assert.Equal(40124, (int)room["hostPort"]);
		}
	}

	[Fact]
	public void G8_ConfigCreatedWhenMissingAndPlayerCountSent()
	{
		// No config: defaults are written, the server starts, and a private server registers no room.
		Game.Boot("--server", "--no-user");
		Assert.Equal("map", SceneManager.GetActiveScene().name);
		Assert.True(NetworkServer.active);
		Assert.False(EngineHost.quitRequested);
		JsonNode config = JsonNode.Parse(File.ReadAllText("server.properties"));
		Assert.Equal("My Server", (string)config["name"]);
		Assert.False((bool)config["public"]);
		Assert.False(File.Exists("rooms.json"));

		// A public config: the server registers, and the count changes when a player joins.
		File.WriteAllText("server.properties", Properties("Counted", 40200, false));
		Game.NewProcess();
		GameStart.Boot(new[] { "--server", "--master", Path.Combine(Game.folder, "rooms.json") });
		EngineHost.RunFrames(10);
		Assert.Equal(0, (int)WaitForRooms("rooms.json", 1)[0]["room"]["playerCount"]);
		NetworkManager.singleton.StartClient();
		EngineHost.RunFrames(10);
		JsonNode room = WaitForRooms("rooms.json", 1)[0]["room"];
		Assert.Equal("Counted", (string)room["comment"]);
		Assert.Equal(1, (int)room["playerCount"]);

		// A master server that can't be reached: the server opens anyway.
		Game.Boot("--server", "--no-user", "--master", Path.Combine(Game.folder, "missing", "rooms.json"));
		Assert.Contains("Failed to connect to the Master Server. Opening server anyway.", Game.log.ToString());
		Assert.Equal("map", SceneManager.GetActiveScene().name);
		Assert.True(NetworkServer.active);
	}

	/// <summary>
	/// Two real servers (community and official), an older version's room and two more community rooms,
	/// then the browser.
	/// </summary>
	static Server[] ListRooms()
	{
		Game.Boot();
		string master = Path.Combine(Game.folder, "rooms.json");
		Server[] servers =
		{
			new Server(Path.Combine(Game.folder, "a"), master, Properties("Zed Community", 40301, false)),
			new Server(Path.Combine(Game.folder, "b"), master, Properties("Zed Official", 40302, true)),
		};
		try
		{
			JsonArray rooms = WaitForRooms(master, 2);
			JsonNode old = rooms[0].DeepClone();
			old["room"]["UUID"] = "old";
			old["room"]["comment"] = "Zed Old";
			old["room"]["version"] = "BETA v0.1.2";
			old["room"]["official"] = false;
			rooms.Add(old);
			// Two more community rooms, so that three are listed.
			foreach (int port in new[] { 40303, 40304 })
			{
				JsonNode more = old.DeepClone();
				more["room"]["UUID"] = "more" + port;
				more["room"]["comment"] = "Zed " + port;
				more["room"]["version"] = "BETA v0.1.3";
				more["room"]["hostPort"] = port;
				rooms.Add(more);
			}
			// A host that never answers the ping (a documentation address, never routed).
			rooms[rooms.Count - 1]["room"]["connectionIp"] = "192.0.2.1";
			// Replaced whole, as the servers write it, so that they never read half a file.
			File.WriteAllText(master + ".test", new JsonObject { ["rooms"] = rooms.DeepClone() }.ToJsonString());
			File.Move(master + ".test", master, true);
		}
		catch
		{
			Stop(servers);
			throw;
		}
		Game.Do("click Canvas/Panel Buttons/Button Multiplayer", "wait 1");
		return servers;
	}

	static void Stop(Server[] servers)
	{
		foreach (Server server in servers)
		{
			server.Dispose();
		}
	}

	[Fact]
	public void G6_ServerBrowserListsRoomsByVersionAndFlag()
	{
		Server[] servers = ListRooms();
		try
		{
			string screen = Game.Do("screen");
			Assert.Contains("Server Slot/Text Name: Zed Community", screen);
			Assert.Contains("Server Slot(Clone)#0/Text Name: Zed 40303", screen);
			Assert.Contains("Server Slot(Clone)#1/Text Name: Zed 40304", screen);
			Assert.DoesNotContain("Zed Official", screen);
			Assert.DoesNotContain("Zed Old", screen);

			Game.Do("click " + List + "Servers/Viewport/Content/Server Slot(Clone)#1", "frames 2");
			screen = Game.Do("screen");
			Assert.Contains("Text Server Name: Zed 40304", screen);
			Assert.Contains("Text Server IP: IP: 127.0.0.1:40304", screen);
			Assert.Contains("Text Server Player: Players: 0/8", screen);
			Assert.Contains("Text Server Version: Version: BETA v0.1.3", screen);
			// Its host never answers the ping: after the 9 s the slot gives up and keeps 999 ms.
			screen = Game.Do("wait 9", "screen");
			Assert.Contains("Server Slot(Clone)#1/Text Ping: 999ms", screen);
			Assert.Contains("Text Server Ping: Ping: 999ms", screen);

			Game.Do("click " + List + "Button Official", "wait 1");
			screen = Game.Do("screen");
			Assert.Contains("Server Slot/Text Name: Zed Official", screen);
			Assert.DoesNotContain("Zed Community", screen);
			Assert.DoesNotContain("Server Slot(Clone)", screen);

			// The official list, shorter, arrives while the community list is still being built: that
			// build ends, then the official one shows.
			Game.Do("click " + List + "Button Community", "frames 3", "click " + List + "Button Official", "wait 2");
			screen = Game.Do("screen");
			Assert.Contains("Server Slot/Text Name: Zed Official", screen);
			Assert.DoesNotContain("Server Slot(Clone)", screen);
			Assert.DoesNotContain("Exception", Game.log.ToString());
		}
		finally
		{
			Stop(servers);
		}
	}

	[Fact]
	public void G7_JoinListedServerAttemptFailsAndMenuStays()
	{
		Server[] servers = ListRooms();
		try
		{
			Game.Do("click " + List + "Servers/Viewport/Content/Server Slot", "click " + List + "Button Join", "frames 5");
			Assert.Contains("Attempting Connection", Game.log.ToString());
			Assert.Equal("127.0.0.1", NetworkManager.singleton.networkAddress);
			Assert.Equal(40301, NetworkManager.singleton.networkPort);
			Assert.False(NetworkManager.singleton.IsClientConnected());
			Assert.Equal("menu", SceneManager.GetActiveScene().name);
			Assert.NotNull(GameObject.Find(List + "Button Join"));
		}
		finally
		{
			Stop(servers);
		}
	}

	[Fact]
	public void G7_DirectConnectRules()
	{
		Game.Boot();
		Game.Do("click Canvas/Panel Buttons/Button Multiplayer", "frames 2");
		// Too short an address is ignored; a port that is no number stops the attempt.
		Game.Do("set " + List + "Input Address 1.2", "click " + List + "Button Direct Connect");
		Game.Do("set " + List + "Input Address 10.0.0.5", "set " + List + "Input Port abc", "click " + List + "Button Direct Connect");
		Assert.DoesNotContain("Starting Client", Game.log.ToString());

		Game.Do("set " + List + "Input Port 40999", "click " + List + "Button Direct Connect", "frames 2");
		// Within the 2 s after an attempt another one is not made.
		Game.Do("click " + List + "Button Direct Connect", "frames 2");
		string log = Game.log.ToString();
		Assert.Single(log.Split('\n'), l => l.StartsWith("Starting Client: 10.0.0.5"));
		Assert.Equal(40999, NetworkManager.singleton.networkPort);
		Assert.False(NetworkManager.singleton.IsClientConnected());
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		Assert.DoesNotContain("Loading...", Game.Do("screen"));
	}
}
