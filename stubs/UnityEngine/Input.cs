// Part of the plain stand-in for the game engine that these machines lack (stubs/UnityEngine):
// Input (state that EngineHost sets from what the user types), Time, Debug, Application, Screen, Cursor, QualitySettings, Ping.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		internal enum Act { Press, Hold, Release }
		sealed class KeyState { internal bool held, autoRelease; internal int downFrame = -1, upFrame = -1; }
		static readonly Dictionary<string, KeyState> states = new Dictionary<string, KeyState>(StringComparer.OrdinalIgnoreCase);
		static readonly List<KeyValuePair<Act, string>> queued = new List<KeyValuePair<Act, string>>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
		internal static Vector3 mousePos;

		internal static void Queue(Act act, string name) { if (!string.IsNullOrEmpty(name)) queued.Add(new KeyValuePair<Act, string>(act, name)); }
		static KeyState State(string name) { KeyState s; if (!states.TryGetValue(name, out s)) states[name] = s = new KeyState(); return s; }
		internal static void BeginFrame(int frame)
		{
			foreach (KeyState s in states.Values)
				if (s.autoRelease && s.held && s.downFrame < frame) { s.held = false; s.autoRelease = false; s.upFrame = frame; }
			foreach (KeyValuePair<Act, string> q in queued)
			{
				KeyState s = State(q.Value);
				switch (q.Key)
				{
					case Act.Press: s.held = true; s.downFrame = frame; s.autoRelease = true; break;
					case Act.Hold: if (!s.held) { s.held = true; s.downFrame = frame; } s.autoRelease = false; break;
					case Act.Release: if (s.held) { s.held = false; s.upFrame = frame; } s.autoRelease = false; break;
				}
			}
			queued.Clear();
		}
		internal static void ResetState() { states.Clear(); queued.Clear(); axes.Clear(); mousePos = Vector3.zero; }

		static bool Held(string n) { KeyState s; return n != null && states.TryGetValue(n, out s) && s.held; }
		static bool Down(string n) { KeyState s; return n != null && states.TryGetValue(n, out s) && s.downFrame == Engine.frameCount && Engine.inFrame; }
		static bool Up(string n) { KeyState s; return n != null && states.TryGetValue(n, out s) && s.upFrame == Engine.frameCount && Engine.inFrame; }

		public static bool GetButton(string buttonName) { return Held(buttonName); }
		public static bool GetButtonDown(string buttonName) { return Down(buttonName); }
		public static bool GetButtonUp(string buttonName) { return Up(buttonName); }
		public static bool GetKey(KeyCode key) { return Held(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return Down(key.ToString()); }
		public static bool GetKeyUp(KeyCode key) { return Up(key.ToString()); }
		public static bool GetKey(string name) { return Held(name); }
		public static bool GetKeyDown(string name) { return Down(name); }
		public static bool GetKeyUp(string name) { return Up(name); }
		public static bool GetMouseButton(int button) { return Held("Mouse" + button); }
		public static bool GetMouseButtonDown(int button) { return Down("Mouse" + button); }
		public static bool GetMouseButtonUp(int button) { return Up("Mouse" + button); }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static Vector3 mousePosition { get { return mousePos; } }
		public static bool anyKey { get { foreach (KeyState s in states.Values) if (s.held) return true; return false; } }
	}

	public static class Time
	{
		public static float deltaTime { get { return EngineHost.FrameTime; } }
		public static float fixedDeltaTime { get { return EngineHost.FrameTime; } }
		public static float unscaledDeltaTime { get { return EngineHost.FrameTime; } }
		public static float smoothDeltaTime { get { return EngineHost.FrameTime; } }
		public static float time { get { return (float)Engine.time; } }
		public static float fixedTime { get { return (float)Engine.time; } }
		public static float unscaledTime { get { return (float)Engine.time; } }
		public static float timeSinceLevelLoad { get { return (float)Engine.time; } }
		public static float realtimeSinceStartup { get { return (float)Engine.time; } }
		public static int frameCount { get { return Engine.frameCount; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine(message); }
		public static void LogError(object message) { Console.Out.WriteLine(message); }
		public static void LogException(Exception exception) { Console.Out.WriteLine(exception); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Application
	{
		public static void Quit() { EngineHost.quitRequested = true; }
		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
		public static bool runInBackground { get; set; }
		public static bool isPlaying { get { return true; } }
		public static string streamingAssetsPath { get { return EngineHost.streamingAssetsPath ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		static readonly Resolution[] all = {
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1600, height = 900, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		static int w, h; static bool full;
		static Screen() { ResetState(); }
		internal static void ResetState() { w = 1920; h = 1080; full = true; }
		public static Resolution[] resolutions { get { return (Resolution[])all.Clone(); } }
		public static Resolution currentResolution { get { return new Resolution { width = w, height = h, refreshRate = 60 }; } }
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static bool fullScreen { get { return full; } set { full = value; } }
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; full = fullscreen; }
	}

	public enum CursorLockMode { None, Locked, Confined }
	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}

	public sealed class QualitySettings : Object
	{
		static int level;
		static QualitySettings() { ResetState(); }
		internal static void ResetState() { level = 5; antiAliasing = 0; vSyncCount = 1; shadowDistance = 150f; }
		public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Math.Max(0, Math.Min(index, names.Length - 1)); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; }
		public static float shadowDistance { get; set; }
	}

	public enum ConnectionTesterStatus
	{
		Error = -2, Undetermined = -1, PrivateIPNoNATPunchthrough = 0, PrivateIPHasNATPunchThrough = 1, PublicIPIsConnectable = 2,
		PublicIPPortBlocked = 3, PublicIPNoServerStarted = 4, LimitedNATPunchthroughPortRestricted = 5,
		LimitedNATPunchthroughSymmetric = 6, NATpunchthroughFullCone = 7, NATpunchthroughAddressRestrictedCone = 8
	}

	/// <summary>Ping to a host: done at once; time 0 ms for this machine's loopback, -1 (no answer) for any other host.</summary>
	public sealed class Ping
	{
		public Ping(string address)
		{
			this.ip = address;
			IPAddress a;
			bool local = address == "localhost" || (IPAddress.TryParse(address, out a) && IPAddress.IsLoopback(a));
			time = local ? 0 : -1;
		}
		public bool isDone { get { return true; } }
		public int time { get; private set; }
		public string ip { get; private set; }
		public void DestroyPing() { }
	}
}
