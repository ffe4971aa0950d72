// Scene 1, "menu": the menu camera and the menu canvas with GUIHandlerMenu, its three menus (home,
// server list, options), the loading widgets and the fade image. Buttons, toggles, sliders and
// dropdowns call the handlers the menu scripts expose.
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Builds the menu scene entirely in code. Build wires the camera, the canvas and its handler, then
/// asks Home, ServerList and Options for one root object each. The Slider, Toggle and Dropdown
/// helpers give every option control a SettingEvent carrying its setting tag.
/// </summary>
public static class SceneMenu
{
	/// <summary>
	/// Every button lambda captures handler and calls it only when clicked, so the handler must
	/// exist before any button is made, as it does here.
	/// </summary>
	public static void Build()
	{
		// The camera sits 10 units up, with post-processing and MenuCamera on the same object.
		GameObject cam = Make.Obj("Main Camera", null, new Vector3(0f, 10f, 0f));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<PostProcessingBehaviour>();
		cam.AddComponent<MenuCamera>();

		GameObject canvas = Make.UI("Canvas", null);
		GUIHandlerMenu handler = canvas.AddComponent<GUIHandlerMenu>();
		// The click sound is shared: the same Prefabs.buttonSound is also handed to the server
		// list and options scripts.
		handler.buttonSound = Prefabs.buttonSound;

		// Children 0 to 2 are the menu content that SetLoading hides.
		Transform buttons = Make.UI("Panel Buttons", canvas.transform).transform;
		Transform menus = Make.UI("Panel Menus", canvas.transform).transform;
		Transform info = Make.UI("Panel Info", canvas.transform).transform;

		// Each button passes a fixed code (1 for Home up to 5 for Exit), and that code is all
		// OnButtonPressed receives, so each code must stay distinct.
		Make.Button("Button Home", buttons, "Home", () => handler.OnButtonPressed(1));
		Make.Button("Button New Game", buttons, "New Game", () => handler.OnButtonPressed(2));
		Dropdown play = Make.Dropdown("Dropdown Play", buttons, new string[] { "New Game", "Continue" }, 0);
		// The listener ignores the new index v and passes the dropdown itself, so the handler
		// reads the current selection from it. play is assigned before this line, so the closure
		// never sees null.
		play.onValueChanged.AddListener(v => handler.OnDropdownClicked(play));
		Make.Button("Button Multiplayer", buttons, "Multiplayer", () => handler.OnButtonPressed(3));
		Make.Button("Button Options", buttons, "Options", () => handler.OnButtonPressed(4));
		Make.Button("Button Exit", buttons, "Exit", () => handler.OnButtonPressed(5));

		// The array order is home, server list, options. ServerList and Options deactivate their
		// roots, so only Home is visible at start.
		handler.menus = new GameObject[] { Home(menus), ServerList(menus), Options(menus) };

		// The version text starts empty.
		handler.gameVersion = Make.Text("Text Version", info, string.Empty);
		handler.textLoadingScene = Make.Text("Text Loading", canvas.transform, "Loading...");
		handler.imageLoading = Make.Image("Image Loading", canvas.transform);

		// Made last, the fade image is the canvas's last child, and Unity UI draws later siblings
		// on top, so it covers everything else.
		Make.Image("Image Fade", canvas.transform, Color.black).gameObject.AddComponent<ImageFading>();
	}

	private static GameObject Home(Transform parent)
	{
		GameObject home = Make.UI("Home", parent);
		GUIHome gui = home.AddComponent<GUIHome>();
		gui.textNews = Make.Text("Text News", home.transform, string.Empty);
		GameObject content = Make.UI("Changelog", home.transform);
		// The changelog text is made inside this content object, whose rect is what gui receives
		// as contentChangelog.
		gui.contentChangelog = Make.Rect(content);
		gui.textChangelog = Make.Text("Text Changelog", content.transform, string.Empty);
		return home;
	}

	private static GameObject ServerList(Transform parent)
	{
		GameObject list = Make.UI("Server List", parent);
		GUIMultiplayer gui = list.AddComponent<GUIMultiplayer>();
		gui.buttonSound = Prefabs.buttonSound;
		Transform t = list.transform;

		// Like the menu buttons, each server-list button sends only a number (1, 2, 9, 10, 11, 12,
		// 20, 21, 22). Only the two refresh buttons are also stored on gui.
		Make.Button("Button Official", t, "Official", () => gui.OnButtonClicked(1));
		Make.Button("Button Community", t, "Community", () => gui.OnButtonClicked(2));
		gui.buttonRefreshList = Make.Button("Button Refresh List", t, "Refresh", () => gui.OnButtonClicked(9));

		// The list content: child 0 is the slot template, reused for the first room.
		GameObject content = Make.UI("Content", Make.UI("Viewport", Make.UI("Servers", t).transform).transform);
		gui.viewportContent = content;
		// The slot holds a background followed by name, players and ping texts, in that order. The
		// whole slot is both the first entry in Content and the template stored in
		// serverSlotPrefab.
		GameObject slot = Make.UI("Server Slot", content.transform);
		slot.AddComponent<GUISlotServer>();
		Make.Image("Background", slot.transform);
		Make.Text("Text Name", slot.transform, string.Empty);
		Make.Text("Text Players", slot.transform, string.Empty);
		Make.Text("Text Ping", slot.transform, string.Empty);
		gui.serverSlotPrefab = slot;

		GameObject information = Make.UI("Server Information", t);
		Make.Text("Text Server Name", information.transform, string.Empty);
		Make.Text("Text Server IP", information.transform, string.Empty);
		Make.Text("Text Server Player", information.transform, string.Empty);
		Make.Text("Text Server Ping", information.transform, string.Empty);
		Make.Text("Text Server Version", information.transform, string.Empty);
		// gui receives the parent object rather than the five texts one by one.
		gui.serverInformation = information;

		Make.Button("Button Join", t, "Join Server", () => gui.OnButtonClicked(10));
		gui.buttonRefreshServer = Make.Button("Button Refresh Server", t, "Refresh Server", () => gui.OnButtonClicked(12));

		gui.directConnectInfo = Make.Input("Input Address", t, string.Empty);
		gui.directConnectInfoPort = Make.Input("Input Port", t, string.Empty);
		Make.Button("Button Direct Connect", t, "Connect", () => gui.OnButtonClicked(11));

		Make.Button("Button US Host", t, "US Host", () => gui.OnButtonClicked(20));
		Make.Button("Button EU Host", t, "EU Host", () => gui.OnButtonClicked(21));
		Make.Button("Button Download", t, "Download", () => gui.OnButtonClicked(22));

		// The list is hidden only after it is fully built, so it starts closed until the menu
		// switches to it.
		list.SetActive(false);
		return list;
	}

	private static GameObject Options(Transform parent)
	{
		GameObject options = Make.UI("Options", parent);
		GUIOptions gui = options.AddComponent<GUIOptions>();
		gui.buttonSound = Prefabs.buttonSound;
		Transform t = options.transform;

		Make.Button("Button General", t, "General", () => gui.OnButtonClicked(1));
		Make.Button("Button Video", t, "Video", () => gui.OnButtonClicked(2));
		Make.Button("Button Audio", t, "Audio", () => gui.OnButtonClicked(3));
		Make.Button("Button Apply", t, "Apply", () => gui.OnButtonClicked(5));

		Transform general = Make.UI("Tab General", t).transform;
		// The arguments after the label are the setting tag, then min, max and start value. For
		// example, mouse sensitivity runs 1 to 200 and starts at 100.
		Slider(general, "Slider Mouse Sensitivity", "Mouse Sensitivity", "mouseSens", 1, 200, 100);
		Toggle(general, "Toggle Show HUD", "Show HUD", "showHUD", true);
		Toggle(general, "Toggle Show Nametags", "Show Nametags", "showNametag", true);
		Toggle(general, "Toggle Head Bobbing", "Head Bobbing", "toggleBobbing", true);
		Toggle(general, "Toggle Blood", "Blood", "toggleBlood", true);
		Slider(general, "Slider Chat Size", "Chat Messages", "chatCachedSize", 10, 100, 50);

		Transform video = Make.UI("Tab Video", t).transform;
		// The display dropdown is given no entries and a start index of 0.
		Dropdown(video, "Dropdown Display", "display", new string[0], 0);
		Dropdown(video, "Dropdown Screen", "screen", new string[] { "Fullscreen", "Windowed", "Borderless" }, 0);
		// The start value is an index into the labels, so 4 selects "Very High". On the next line,
		// 3 selects "8x".
		Dropdown(video, "Dropdown Quality", "quality", new string[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }, 4);
		Dropdown(video, "Dropdown Anti Aliasing", "antiAliasing", new string[] { "Off", "2x", "4x", "8x" }, 3);
		Toggle(video, "Toggle VSync", "VSync", "toggleVsync", false);
		Toggle(video, "Toggle Post Processing", "Post Processing", "togglePostProcessing", true);
		Toggle(video, "Toggle Grass", "Grass", "toggleGrass", true);
		// Chunk distance runs 8 to 30 and starts at 17. Shadow distance runs 5 to 160 and starts
		// at 75.
		Slider(video, "Slider Chunk Distance", "Chunk Distance", "distanceChunk", 8, 30, 17);
		Slider(video, "Slider Shadow Distance", "Shadow Distance", "distanceShadow", 5, 160, 75);

		Transform audio = Make.UI("Tab Audio", t).transform;
		Slider(audio, "Slider Volume", "Volume", "volume", 0, 100, 100);
		Toggle(audio, "Toggle Ambience", "Ambience", "toggleAmbience", true);

		gui.tabGeneral = general.gameObject;
		gui.tabVideo = video.gameObject;
		gui.tabAudio = audio.gameObject;
		// Only the general tab stays active, so the options menu opens on it.
		video.gameObject.SetActive(false);
		audio.gameObject.SetActive(false);

		options.SetActive(false);
		return options;
	}

	/// <summary>A slider bound to a setting, with its value mirrored into child "Value".</summary>
	private static void Slider(Transform tab, string name, string label, string setting, float min, float max, float value)
	{
		Slider slider = Make.Slider(name, tab, label, min, max, value);
		SettingEvent settingEvent = slider.gameObject.AddComponent<SettingEvent>();
		settingEvent.settingTag = setting;
		// string.Empty + value turns the start value into text, so a start of 100f shows "100"
		// until the slider first moves.
		Text valueText = Make.Text("Value", slider.transform, string.Empty + value);
		SliderValueToText mirror = valueText.gameObject.AddComponent<SliderValueToText>();
		// Listeners run in the order they were added: the setting is updated first, then the
		// mirrored text. Both pass the slider itself and ignore v.
		slider.onValueChanged.AddListener(v => settingEvent.OnSettingChanged(slider));
		slider.onValueChanged.AddListener(v => mirror.OnSliderChanged(slider));
	}

	/// <summary>
	/// A toggle gets a SettingEvent like a slider does, but no mirrored value text.
	/// </summary>
	private static void Toggle(Transform tab, string name, string label, string setting, bool isOn)
	{
		Toggle toggle = Make.Toggle(name, tab, label, isOn);
		SettingEvent settingEvent = toggle.gameObject.AddComponent<SettingEvent>();
		settingEvent.settingTag = setting;
		toggle.onValueChanged.AddListener(v => settingEvent.OnSettingChanged(toggle));
	}

	/// <summary>
	/// Unlike Slider and Toggle, this helper takes no label. Its value is the index of the selected
	/// option.
	/// </summary>
	private static void Dropdown(Transform tab, string name, string setting, string[] options, int value)
	{
		Dropdown dropdown = Make.Dropdown(name, tab, options, value);
		SettingEvent settingEvent = dropdown.gameObject.AddComponent<SettingEvent>();
		settingEvent.settingTag = setting;
		dropdown.onValueChanged.AddListener(v => settingEvent.OnSettingChanged(dropdown));
	}
}
