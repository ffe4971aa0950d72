// The start: does what the engine would do to start the game. It applies the command-line settings,
// registers the layers, assets, prefabs and scenes, loads scene 0, runs frames and feeds the user's
// input lines to the engine stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GameStart
{
	/// <summary>Dedicated server: the start-up scene's CDNetworkManager.isClient is off.</summary>
	public static bool dedicatedServer;

	private static GameObject hovered;

	/// <summary>
	/// Options: --user NAME, --master PATH, --streaming-assets DIR, --web-host HOST[:PORT], --server.
	/// Anything else (the game's own -server... flags) is left for the game, which reads
	/// Environment.GetCommandLineArgs().
	/// </summary>
	public static void Boot(string[] args)
	{
		dedicatedServer = false;
		hovered = null;
		SteamManager.userName = null;
		string streamingAssets = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i])
			{
				case "--user":
					SteamManager.userName = value;
					i++;
					break;
				case "--master":
					NetworkMasterClient.registryPath = value;
					i++;
					break;
				case "--streaming-assets":
					streamingAssets = value;
					i++;
					break;
				case "--web-host":
					GUIHandlerMenu.webHost = value;
					i++;
					break;
				case "--server":
					dedicatedServer = true;
					break;
			}
		}
		EngineHost.streamingAssetsPath = streamingAssets;

		Assets.RegisterLayers();
		Assets.RegisterPlaceholders();
		Prefabs.Register();
		EngineHost.RegisterScene(0, "start", SceneStart.Build);
		EngineHost.RegisterScene(1, "menu", SceneMenu.Build);
		EngineHost.RegisterScene(2, "map", SceneMap.Build);
		EngineHost.LoadFirstScene();
	}

	/// <summary>
	/// One input line. Returns what "screen" prints, else an empty string. Every input except
	/// frames, wait, screen and quit is followed by one frame.
	/// </summary>
	public static string Do(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return string.Empty;
		}
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		switch (command)
		{
			case "frames":
				EngineHost.RunFrames(int.Parse(rest, CultureInfo.InvariantCulture));
				return string.Empty;
			case "wait":
				EngineHost.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
				return string.Empty;
			case "screen":
				return Screen();
			case "quit":
				return string.Empty;
			case "press":
				EngineHost.Press(rest);
				break;
			case "hold":
				EngineHost.Hold(rest);
				break;
			case "release":
				EngineHost.Release(rest);
				break;
			case "axis":
			{
				int last = rest.LastIndexOf(' ');
				if (last < 0)
				{
					return Fail("axis needs NAME VALUE");
				}
				EngineHost.SetAxis(rest.Substring(0, last).Trim(), float.Parse(rest.Substring(last + 1), CultureInfo.InvariantCulture));
				break;
			}
			case "click":
			case "click-right":
			{
				GameObject target = FindPath(rest);
				if (target == null)
				{
					return Fail("no active object at " + rest);
				}
				Click(target, command == "click" ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right);
				break;
			}
			case "hover":
			{
				GameObject target = FindPath(rest);
				if (target == null)
				{
					return Fail("no active object at " + rest);
				}
				Hover(target);
				break;
			}
			case "set":
			{
				string value;
				GameObject target = FindWithValue(rest, out value);
				if (target == null)
				{
					return Fail("set needs PATH VALUE with an active object at PATH: " + rest);
				}
				if (target.GetComponent<Slider>() != null || target.GetComponent<Toggle>() != null || target.GetComponent<Dropdown>() != null || target.GetComponent<InputField>() != null)
				{
					Handle(() => Set(target, value));
				}
				else
				{
					return Fail("no slider, toggle, dropdown or input field at " + rest);
				}
				break;
			}
			default:
				return Fail("unknown input: " + line);
		}
		EngineHost.RunFrame();
		return string.Empty;
	}

	/// <summary>
	/// Runs the input lines until quit, Application.Quit or the end of the input. A dedicated server
	/// whose input has ended keeps running frames in real time until Application.Quit or until it is
	/// stopped.
	/// </summary>
	public static int Main(string[] args)
	{
		Boot(args);
		string line;
		while (!EngineHost.quitRequested && (line = Console.In.ReadLine()) != null)
		{
			string shown = Do(line);
			if (shown.Length > 0)
			{
				Console.Write(shown);
				Console.Out.Flush();
			}
			if (line.Trim() == "quit")
			{
				return 0;
			}
		}
		while (dedicatedServer && !EngineHost.quitRequested)
		{
			EngineHost.RunFrame();
			Console.Out.Flush();
			Thread.Sleep((int)(EngineHost.FrameTime * 1000));
		}
		return 0;
	}

	/// <summary>An exception in a game handler is logged and the game goes on, as in the engine.</summary>
	private static void Handle(Action call)
	{
		try
		{
			call();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	private static string Fail(string message)
	{
		Console.Error.WriteLine("start: " + message);
		return string.Empty;
	}

	/// <summary>
	/// A pointer click as the event system gives it: the pointer moves onto the object first, then
	/// the click goes to the nearest object, from the target upwards, that handles clicks.
	/// </summary>
	private static void Click(GameObject target, PointerEventData.InputButton button)
	{
		Hover(target);
		for (Transform t = target.transform; t != null; t = t.parent)
		{
			Button b = t.GetComponent<Button>();
			if (b != null)
			{
				if (button == PointerEventData.InputButton.Left && b.interactable)
				{
					Handle(() => b.onClick.Invoke());
				}
				return;
			}
			Toggle toggle = t.GetComponent<Toggle>();
			if (toggle != null)
			{
				if (button == PointerEventData.InputButton.Left && toggle.interactable)
				{
					Handle(() => toggle.isOn = !toggle.isOn);
				}
				return;
			}
			IPointerClickHandler[] handlers = t.GetComponents<IPointerClickHandler>();
			if (handlers.Length > 0)
			{
				foreach (IPointerClickHandler handler in handlers)
				{
					Handle(() => handler.OnPointerClick(new PointerEventData(null) { button = button }));
				}
				return;
			}
		}
	}

	/// <summary>
	/// Pointer enter on the target and its ancestors that the pointer was not over yet, pointer
	/// exit on the ones of the previous object that it has left.
	/// </summary>
	private static void Hover(GameObject target)
	{
		List<Transform> before = Chain(hovered);
		List<Transform> after = Chain(target);
		foreach (Transform t in before)
		{
			if (t != null && !after.Contains(t))
			{
				foreach (IPointerExitHandler handler in t.GetComponents<IPointerExitHandler>())
				{
					Handle(() => handler.OnPointerExit(new PointerEventData(null)));
				}
			}
		}
		foreach (Transform t in after)
		{
			if (!before.Contains(t))
			{
				foreach (IPointerEnterHandler handler in t.GetComponents<IPointerEnterHandler>())
				{
					Handle(() => handler.OnPointerEnter(new PointerEventData(null)));
				}
			}
		}
		hovered = target;
	}

	private static List<Transform> Chain(GameObject go)
	{
		List<Transform> chain = new List<Transform>();
		if (go == null)
		{
			return chain;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			chain.Add(t);
		}
		return chain;
	}

	/// <summary>
	/// The first active object at a scene path from a root down, as GameObject.Find takes it, where a
	/// segment "Name#N" names the N-th (from 0) of the siblings called Name, active or not.
	/// </summary>
	private static GameObject FindPath(string path, Transform parent = null)
	{
		string[] parts = path.Split('/', 2);
		List<Transform> siblings = Children(parent);
		string[] segments = Segments(siblings);
		for (int i = 0; i < siblings.Count; i++)
		{
			Transform t = siblings[i];
			if (parts[0] == t.name || parts[0] == segments[i])
			{
				GameObject found = parts.Length > 1 ? FindPath(parts[1], t) : t.gameObject.activeInHierarchy ? t.gameObject : null;
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}

	/// <summary>The active roots of the scene when parent is null, else parent's children, in sibling order.</summary>
	private static List<Transform> Children(Transform parent)
	{
		List<Transform> children = new List<Transform>();
		if (parent == null)
		{
			children.AddRange(Array.FindAll(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.parent == null));
		}
		else
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				children.Add(parent.GetChild(i));
			}
		}
		return children;
	}

	/// <summary>
	/// The path segment of each sibling: its name, with "#N" (its index from 0 among the siblings of
	/// that name) where siblings share the name.
	/// </summary>
	private static string[] Segments(List<Transform> siblings)
	{
		Dictionary<string, int> count = new Dictionary<string, int>();
		foreach (Transform t in siblings)
		{
			int n;
			count.TryGetValue(t.name, out n);
			count[t.name] = n + 1;
		}
		Dictionary<string, int> seen = new Dictionary<string, int>();
		string[] segments = new string[siblings.Count];
		for (int i = 0; i < siblings.Count; i++)
		{
			string name = siblings[i].name;
			int index;
			seen.TryGetValue(name, out index);
			seen[name] = index + 1;
			segments[i] = count[name] > 1 ? name + "#" + index : name;
		}
		return segments;
	}

	/// <summary>The longest leading part of "PATH VALUE" that names an active object is the path.</summary>
	private static GameObject FindWithValue(string rest, out string value)
	{
		for (int cut = rest.LastIndexOf(' '); cut > 0; cut = rest.LastIndexOf(' ', cut - 1))
		{
			GameObject go = FindPath(rest.Substring(0, cut));
			if (go != null)
			{
				value = rest.Substring(cut + 1);
				return go;
			}
		}
		value = null;
		return null;
	}

	private static void Set(GameObject target, string value)
	{
		Slider slider = target.GetComponent<Slider>();
		if (slider != null)
		{
			slider.value = float.Parse(value, CultureInfo.InvariantCulture);
			return;
		}
		Toggle toggle = target.GetComponent<Toggle>();
		if (toggle != null)
		{
			string v = value.ToLowerInvariant();
			toggle.isOn = v == "true" || v == "1" || v == "on" || v == "yes";
			return;
		}
		Dropdown dropdown = target.GetComponent<Dropdown>();
		if (dropdown != null)
		{
			int index;
			if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
			{
				index = dropdown.options.FindIndex(o => o.text == value);
				if (index < 0)
				{
					return;
				}
			}
			dropdown.value = index;
			return;
		}
		InputField input = target.GetComponent<InputField>();
		if (input != null)
		{
			input.text = value;
		}
	}

	/// <summary>
	/// Every active Text of the scene, in hierarchy order, one line "path: text". A segment of the
	/// path is "Name#N" where siblings share the name, as FindPath reads it.
	/// </summary>
	private static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		List<Transform> roots = Children(null);
		string[] segments = Segments(roots);
		for (int i = 0; i < roots.Count; i++)
		{
			ScreenOf(roots[i], segments[i], sb);
		}
		return sb.ToString();
	}

	private static void ScreenOf(Transform t, string path, StringBuilder sb)
	{
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		Text text = t.GetComponent<Text>();
		if (text != null && text.enabled)
		{
			sb.Append(path).Append(": ").Append((text.text ?? string.Empty).Replace("\r", string.Empty).Replace("\n", "\\n")).Append('\n');
		}
		List<Transform> children = Children(t);
		string[] segments = Segments(children);
		for (int i = 0; i < children.Count; i++)
		{
			ScreenOf(children[i], path + "/" + segments[i], sb);
		}
	}
}
