// Scene 2, "map": a square world of terrain chunks "x-z" (8 units wide, the ground at y 3) under
// the TerrainManager, the player's start position in its middle, water, a water pump, one lootable
// building with a door per loot type under the BuildingManager, the zombie spawner, the chat
// manager, the ground item holder, the player camera, the ambience emitter and the in-game GUI
// (GUIManager with the HUD, inventory, pause and death windows).
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public static class SceneMap
{
	private static readonly Color slotColor = new Color(0.2f, 0.2f, 0.2f, 0.8f);
	private static readonly Color slotHeldColor = new Color(0.3f, 0.6f, 0.3f, 0.8f);

	/// <summary>Chunks along each side of the world.</summary>
	public const int worldChunks = 80;

	/// <summary>The ground's height: GameObjectUtil.GetGroundLevelPosition takes ground at y 3 or more.</summary>
	public const float groundLevel = 3f;

	/// <summary>The player's start position: the middle of the world, on the ground of chunk 40-40.</summary>
	public static readonly Vector3 spawn = new Vector3(8 * (worldChunks / 2) + 4, groundLevel, 8 * (worldChunks / 2) + 4);

	public static void Build()
	{
		Make.Obj("Start Position", null, spawn).AddComponent<NetworkStartPosition>();

		GameObject water = Make.Obj("Water", null, spawn + new Vector3(8f, -2f, 1f));
		Make.Layer(water, "Water");
		Make.BoxFromCorner(water, new Vector3(6f, 2.2f, 6f));
		ImpactMaterial splash = water.AddComponent<ImpactMaterial>();
		splash.effectName = "Impact Water Ring";
		splash.soundNames = new string[0];

		GameObject pump = Make.Obj("Water Pump", null, spawn + new Vector3(6f, 0f, 2f));
		Make.Box(pump, new Vector3(0f, 0.6f, 0f), new Vector3(0.4f, 1.2f, 0.4f));
		pump.AddComponent<EntityWaterPump>();

		Buildings();

		GameObject spawner = Make.Obj("Zombie Spawner", null);
		spawner.AddComponent<NetworkIdentity>();
		spawner.AddComponent<ZombieSpawner>().zombiePrefab = Prefabs.zombie;

		GameObject chat = Make.Obj("Chat Manager", null);
		chat.AddComponent<NetworkIdentity>();
		chat.AddComponent<ChatManager>();

		Make.Obj("GroundItemManager", null).tag = "GroundItemManager";

		GameObject cam = Make.Obj("Player Camera", null, spawn + new Vector3(0f, 1.2f, 0f));
		cam.tag = "PlayerCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<DynamicFogAndMist.DynamicFog>();
		cam.AddComponent<PostProcessingBehaviour>();
		cam.AddComponent<ClientCamera>();

		EnviormentEmitter emitter = Make.Obj("Enviorment Emitter", null).AddComponent<EnviormentEmitter>();
		emitter.soundsWind = new AudioClip[] { Make.Clip("Wind 1"), Make.Clip("Wind 2") };
		emitter.soundsBirds = new AudioClip[] { Make.Clip("Birds 1"), Make.Clip("Birds 2") };

		Gui();
		// Last, so the engine's searches by tag find the objects above before the many chunks.
		Terrain();
	}

	/// <summary>
	/// Chunk "x-z" at (8x, 0, 8z), x and z from 0 to worldChunks - 1: "Layer 1" holds the chunk mesh
	/// (tag "Chunk", layer "Enviorment Chunk", its top at groundLevel, hidden until loaded), "Layer 2"
	/// its objects (off until loaded).
	/// </summary>
	private static void Terrain()
	{
		GameObject terrain = Make.Obj("Terrain", null);
		terrain.tag = "TerrianManager";
		terrain.AddComponent<NetworkIdentity>();
		TerrainManager manager = terrain.AddComponent<TerrainManager>();
		manager.prefabGrass = Prefabs.grass;
		manager.prefabGrassTall = Prefabs.grassTall;

		for (int x = 0; x < worldChunks; x++)
		{
			for (int z = 0; z < worldChunks; z++)
			{
				GameObject chunk = Make.Obj(x + "-" + z, terrain.transform, new Vector3(8 * x, 0f, 8 * z));
				GameObject mesh = Make.Obj("Chunk Mesh", Make.Obj("Layer 1", chunk.transform).transform);
				mesh.tag = "Chunk";
				Make.Layer(mesh, "Enviorment Chunk");
				mesh.AddComponent<MeshRenderer>().enabled = false;
				Make.Box(mesh, new Vector3(4f, groundLevel - 0.5f, 4f), new Vector3(8f, 1f, 8f));
				Make.Obj("Layer 2", chunk.transform).SetActive(false);
			}
		}
	}

	/// <summary>
	/// BuildingManager / "Town" / one building per loot type, 40 to 57 units from the spawn.
	/// </summary>
	private static void Buildings()
	{
		GameObject buildings = Make.Obj("Buildings", null);
		buildings.AddComponent<NetworkIdentity>();
		buildings.AddComponent<BuildingManager>();

		Transform town = Make.Obj("Town", buildings.transform).transform;
		Building(town, "House", 0, LootType.RESIDENTAL, new Vector3(40f, 0f, 0f));
		Building(town, "Villa", 1, LootType.RESIDENTAL_RARE, new Vector3(-40f, 0f, 0f));
		Building(town, "Workshop", 2, LootType.INDUSTRIAL, new Vector3(0f, 0f, 40f));
		Building(town, "Clinic", 3, LootType.MEDICAL, new Vector3(0f, 0f, -40f));
		Building(town, "Police Station", 4, LootType.POLICE, new Vector3(40f, 0f, 40f));
		Building(town, "Barracks", 5, LootType.MILITARY, new Vector3(-40f, 0f, -40f));
	}

	/// <summary>
	/// A building at that offset from the spawn: EntityHouse with door 0 on its west side,
	/// EntityLootable with six loot points on its floor.
	/// </summary>
	private static void Building(Transform town, string name, int houseID, LootType lootType, Vector3 offset)
	{
		GameObject house = Make.Obj(name, town, spawn + offset);

		GameObject doorObject = Make.Obj("Door", house.transform, new Vector3(-4f, 0f, 0f));
		Make.Layer(doorObject, "Enviorment");
		Make.Box(doorObject, new Vector3(0f, 1f, 0.5f), new Vector3(0.1f, 2f, 1f));
		EntityDoor door = doorObject.AddComponent<EntityDoor>();
		door.doorID = 0;

		EntityHouse entityHouse = house.AddComponent<EntityHouse>();
		entityHouse.houseID = houseID;
		entityHouse.doors = new EntityDoor[] { door };

		EntityLootable lootable = house.AddComponent<EntityLootable>();
		lootable.lootType = lootType;
		lootable.lootPoints = new Transform[6];
		for (int i = 0; i < 6; i++)
		{
			Vector3 point = new Vector3(-3f + 3f * (i % 3), 0f, i < 3 ? -2f : 2f);
			lootable.lootPoints[i] = Make.Obj("Loot Point (" + i + ")", house.transform, point).transform;
		}
	}

	private static void Gui()
	{
		GameObject gui = Make.UI("GUI", null);
		gui.tag = "GUIManager";
		gui.AddComponent<Canvas>();
		GUIManager manager = gui.AddComponent<GUIManager>();

		// The tooltip: child 0 is the panel, whose children 1 and 2 are the name and description.
		GameObject lore = Make.UI("Lore", Make.UI("ItemLore", gui.transform).transform);
		Make.Image("Background", lore.transform, Color.black);
		Make.Text("Text Name", lore.transform, string.Empty);
		Make.Text("Text Description", lore.transform, string.Empty);
		lore.SetActive(false);

		Hud(gui.transform);
		manager.guiInventory = Inventory(gui.transform);
		ImageFading fade = Make.Image("Image Fade", gui.transform, Color.black).gameObject.AddComponent<ImageFading>();
		manager.guiPause = PauseMenu(gui.transform, fade);
		manager.guiDeath = DeathMenu(gui.transform);
		// The fade image is drawn over everything else.
		fade.transform.SetAsLastSibling();
	}

	private static void Hud(Transform gui)
	{
		GameObject hud = Make.UI("HUD", gui);
		GUIContainerHotbar hotbar = hud.AddComponent<GUIContainerHotbar>();
		// The HUD shows the hotbar; picking up and tooltips are the inventory window's.
		hotbar.allowItemPickup = false;
		hotbar.allowItemLore = false;
		hotbar.slotColor = slotColor;
		hotbar.slotColorOver = slotHeldColor;

		GameObject playerHUD = Make.UI("Player HUD", hud.transform);
		hotbar.slotFolders = new GameObject[] { SlotFolder("Hotbar", playerHUD.transform, 5) };
		hotbar.itemHeldText = Make.Text("Text Item Held", playerHUD.transform, string.Empty);
		hotbar.playerHUD = playerHUD;
		playerHUD.SetActive(false);

		hotbar.gameVersion = Make.Text("Text Version", hud.transform, string.Empty);

		GameObject list = Make.UI("Player List", hud.transform);
		Make.Text("Text Title", list.transform, string.Empty);
		Make.Text("Text 1", list.transform, string.Empty);
		Make.Text("Text 2", list.transform, string.Empty);
		hotbar.playerList = list;
		list.SetActive(false);
	}

	/// <summary>A folder of plain slots "Slot (i)", each with its background as child 0.</summary>
	private static GameObject SlotFolder(string name, Transform parent, int count)
	{
		GameObject folder = Make.UI(name, parent);
		for (int i = 0; i < count; i++)
		{
			GameObject slot = Make.UI("Slot (" + i + ")", folder.transform);
			Make.Image("Background", slot.transform, slotColor);
			slot.AddComponent<ContainerGUISlot>();
		}
		return folder;
	}

	private static GameObject SpecialSlot(Transform folder, int index, ContainerGUISlotSpecial.ItemType type, int meta)
	{
		GameObject slot = Make.UI("Slot (" + index + ")", folder);
		ContainerGUISlotSpecial special = slot.AddComponent<ContainerGUISlotSpecial>();
		special.slotImage = Make.Image("Background", slot.transform, slotColor);
		special.heldColor = slotHeldColor;
		special.itemType = type;
		special.itemTypeMeta = meta;
		return slot;
	}

	/// <summary>
	/// The inventory window. Its slot folders follow ContainerInventory's slot order: hotbar (5),
	/// inventory (15), armor (helmet, chest, gloves, boots, backpack, gun), gun bench (gun and
	/// attachments 1-3), backpack (8 + 4).
	/// </summary>
	private static GameObject Inventory(Transform gui)
	{
		GameObject window = Make.UI("Inventory", gui);
		GUIContainerPlayer container = window.AddComponent<GUIContainerPlayer>();
		Transform t = window.transform;

		GameObject hotbar = SlotFolder("Hotbar", t, 5);
		GameObject slots = SlotFolder("Slots", t, 15);

		GameObject armor = Make.UI("Armor", t);
		for (int i = 0; i < 4; i++)
		{
			GameObject slot = Make.UI("Slot (" + i + ")", armor.transform);
			ContainerGUISlotArmor armorSlot = slot.AddComponent<ContainerGUISlotArmor>();
			armorSlot.slotImage = Make.Image("Background", slot.transform, slotColor);
			armorSlot.heldColor = slotHeldColor;
			armorSlot.armorType = i;
		}
		GameObject backpackSlot = Make.UI("Slot (4)", armor.transform);
		ContainerGUISlotBackpack backpack = backpackSlot.AddComponent<ContainerGUISlotBackpack>();
		backpack.slotImage = Make.Image("Background", backpackSlot.transform, slotColor);
		backpack.heldColor = slotHeldColor;
		SpecialSlot(armor.transform, 5, ContainerGUISlotSpecial.ItemType.GUN, 0);

		GameObject gunCrafting = Make.UI("Gun Crafting", t);
		Make.Text("Gun Info", gunCrafting.transform, string.Empty);
		GameObject bench = Make.UI("Slots", gunCrafting.transform);
		SpecialSlot(bench.transform, 0, ContainerGUISlotSpecial.ItemType.GUN, 0);
		for (int i = 1; i <= 3; i++)
		{
			SpecialSlot(bench.transform, i, ContainerGUISlotSpecial.ItemType.ATTACHMENT, i);
		}
		gunCrafting.SetActive(false);

		GameObject backpackMedium = Make.UI("Backpack Medium", t);
		GameObject mediumSlots = SlotFolder("Slots", backpackMedium.transform, 8);
		backpackMedium.SetActive(false);
		GameObject backpackLarge = Make.UI("Backpack Large", t);
		GameObject largeSlots = SlotFolder("Slots", backpackLarge.transform, 4);
		backpackLarge.SetActive(false);

		container.slotFolders = new GameObject[] { hotbar, slots, armor, bench, mediumSlots, largeSlots };
		container.gunCrafting = gunCrafting;
		container.invBackpackMedium = backpackMedium;
		container.invBackpackLarge = backpackLarge;

		// Crafting: category buttons 0-6 (ALL, FOOD, ARMOR, WEAPON, GUN, MEDICAL, MATERIAL).
		GameObject categories = Make.UI("Categories", t);
		string[] names = { "All", "Food", "Armor", "Weapon", "Gun", "Medical", "Material" };
		for (int i = 0; i < names.Length; i++)
		{
			int category = i;
			Make.Button("Button " + names[i], categories.transform, names[i], () => container.OnCategoryClicked(category));
		}

		// The recipe list: the template row (background, title, hidden outcome holder) is row 0.
		GameObject recipes = Make.UI("Recipes", t);
		GameObject recipeSlots = Make.UI("Recipe Slots", recipes.transform);
		GameObject template = Make.UI("Recipe Slot", recipeSlots.transform);
		RecipeSlot recipeSlot = template.AddComponent<RecipeSlot>();
		recipeSlot.cont = container;
		Make.Image("Background", template.transform, slotColor);
		Make.Text("Text Title", template.transform, string.Empty);
		GameObject outcome = Make.UI("Outcome", template.transform);
		Make.Image("Frame", outcome.transform, slotColor);
		outcome.SetActive(false);
		container.recipeSlots = recipeSlots;
		container.slotTemplate = template;
		container.normalCrafting = recipes;
		container.colorRecipeSlot = slotColor;
		container.colorRecipeSlotHover = new Color(0.35f, 0.35f, 0.35f, 0.8f);
		container.colorRecipeSlotCraftable = slotHeldColor;

		// The shown recipe: its text, input and outcome slots (frame as child 0), craft button,
		// progress bar.
		GameObject information = Make.UI("Recipe Information", t);
		Make.Text("Information", information.transform, string.Empty);
		for (int i = 0; i < 3; i++)
		{
			Make.Image("Frame", Make.UI("Slot Input (" + i + ")", information.transform).transform, slotColor);
		}
		Make.Image("Frame", Make.UI("Slot Outcome", information.transform).transform, slotColor);
		Make.Button("Button", information.transform, "Craft", () => container.OnCraftingClicked()).interactable = false;
		Make.Image("Progress Bar", information.transform, slotHeldColor);
		container.textCrafting = Make.Text("Text Crafting", information.transform, string.Empty);
		container.recipeInformation = information;
		container.normalCrafting2 = information;

		window.SetActive(false);
		return window;
	}

	private static GameObject PauseMenu(Transform gui, ImageFading fade)
	{
		GameObject menu = Make.UI("Pause Menu", gui);
		IngameMenuManager manager = menu.AddComponent<IngameMenuManager>();
		manager.buttonSound = Prefabs.buttonSound;
		manager.fade = fade;
		Make.Button("Button Resume", menu.transform, "Resume", () => manager.OnButtonClicked(0));
		Make.Button("Button Quit", menu.transform, "Quit to Menu", () => manager.OnButtonClicked(2));
		Make.Button("Button Exit", menu.transform, "Exit Game", () => manager.OnButtonClicked(3));
		menu.SetActive(false);
		return menu;
	}

	private static GameObject DeathMenu(Transform gui)
	{
		GameObject menu = Make.UI("Death Menu", gui);
		menu.AddComponent<Animation>();
		IngameDeathMenuManager manager = menu.AddComponent<IngameDeathMenuManager>();
		manager.buttonSound = Prefabs.buttonSound;
		manager.button1 = Make.Button("Button Respawn", menu.transform, "Respawn", () => manager.OnButtonClicked(1)).gameObject;
		manager.button2 = Make.Button("Button Quit", menu.transform, "Quit to Menu", () => manager.OnButtonClicked(2)).gameObject;
		menu.SetActive(false);
		return menu;
	}
}
