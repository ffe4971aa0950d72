// Part of the plain stand-in for the game engine that these machines lack (stubs/UnityEngine):
// Input (state that EngineHost sets from what the user types), Time, Debug, Application, Screen, Cursor, QualitySettings, Ping.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace UnityEngine
{
	public enum KeyCode { Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, R = 114, UpArrow = 273, DownArrow = 274 }

	/// <summary>
	/// Key state comes here only from acts queued with Queue and applied by BeginFrame, not from a
	/// device as in Unity; a Press is held for its own frame and let go at the next BeginFrame, a
	/// Hold until a Release.
	/// </summary>
	public static class Input
	{
		internal enum Act { Press, Hold, Release }
		sealed class KeyState { internal bool held, autoRelease; internal int downFrame = -1; }
		static readonly Dictionary<string, KeyState> states = new Dictionary<string, KeyState>(StringComparer.OrdinalIgnoreCase);
		static readonly List<KeyValuePair<Act, string>> queued = new List<KeyValuePair<Act, string>>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
		internal static Vector3 mousePos;

		internal static void Queue(Act act, string name) { if (!string.IsNullOrEmpty(name)) queued.Add(new KeyValuePair<Act, string>(act, name)); }
		static KeyState State(string name) { KeyState s; if (!states.TryGetValue(name, out s)) states[name] = s = new KeyState(); return s; }
		internal static void BeginFrame(int frame)
		{
			foreach (KeyState s in states.Values)
				if (s.autoRelease && s.held && s.downFrame < frame) { s.held = false; s.autoRelease = false; }
			foreach (KeyValuePair<Act, string> q in queued)
			{
				KeyState s = State(q.Value);
				switch (q.Key)
				{
					case Act.Press: s.held = true; s.downFrame = frame; s.autoRelease = true; break;
					case Act.Hold: if (!s.held) { s.held = true; s.downFrame = frame; } s.autoRelease = false; break;
					case Act.Release: s.held = false; s.autoRelease = false; break;
				}
			}
			queued.Clear();
		}
		internal static void ResetState() { states.Clear(); queued.Clear(); axes.Clear(); mousePos = Vector3.zero; }

		static bool Held(string n) { KeyState s; return n != null && states.TryGetValue(n, out s) && s.held; }
		static bool Down(string n) { KeyState s; return n != null && states.TryGetValue(n, out s) && s.downFrame == Engine.frameCount && Engine.inFrame; }

		public static bool GetButton(string buttonName) { return Held(buttonName); }
		public static bool GetButtonDown(string buttonName) { return Down(buttonName); }
		public static bool GetKey(KeyCode key) { return Held(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return Down(key.ToString()); }
		/// <summary>
		/// An axis with no set value gives 0 in this stub, unlike Unity, which throws for an axis
		/// that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static Vector3 mousePosition { get { return mousePos; } }
	}

	public static class Time
	{
		public static float deltaTime { get { return EngineHost.FrameTime; } }
		/// <summary>
		/// fixedDeltaTime is the frame time here and cannot be set, unlike Unity, where it is its
		/// own setting, 0.02 s by default.
		/// </summary>
		public static float fixedDeltaTime { get { return EngineHost.FrameTime; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogError(object message) { Console.Out.WriteLine(message); }
		public static void LogException(Exception exception) { Console.Out.WriteLine(exception); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Application
	{
		public static void Quit() { EngineHost.quitRequested = true; }
		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
		public static bool runInBackground { get; set; }
		public static string streamingAssetsPath { get { return EngineHost.streamingAssetsPath ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static Resolution[] resolutions { get { return new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 } }; } }
		/// <summary>Nothing here reads the screen size back, so there is nothing to keep.</summary>
		public static void SetResolution(int width, int height, bool fullscreen) { }
	}

	public enum CursorLockMode { None, Locked, Confined }
	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}

	public sealed class QualitySettings : Object
	{
		static int level = 5;
		internal static void ResetState() { level = 5; }
		/// <summary>Six levels, 0 to 5 (the highest at start).</summary>
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Math.Max(0, Math.Min(index, 5)); }
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; }
		public static float shadowDistance { get; set; }
	}

	public enum ConnectionTesterStatus { }

	/// <summary>Ping to a host: this machine's loopback answers at once in 0 ms; any other host never answers (not done, time -1).</summary>
	public sealed class Ping
	{
		public Ping(string address)
		{
			IPAddress a;
			isDone = address == "localhost" || (IPAddress.TryParse(address, out a) && IPAddress.IsLoopback(a));
			time = isDone ? 0 : -1;
		}
		public bool isDone { get; private set; }
		public int time { get; private set; }
	}
}
