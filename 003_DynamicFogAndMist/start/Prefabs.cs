// The prefabs: the networked player and zombie, the zombie ragdoll, "Entity Item", "Entity Bullet",
// "UI ItemStack", the grass, the audio source prefabs of AudioManager, and one item model
// "Item/<slug>" for every item the game registers.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;
using UnityEngine.UI;

public static class Prefabs
{
	public static GameObject player;
	public static GameObject zombie;
	public static GameObject grass;
	public static GameObject grassTall;
	public static GameObject audioSourceDefault;
	public static GameObject[] audioSourcesMapped;
	public static AudioClip buttonSound;
	private static GameObject ragdoll;

	public static void Register()
	{
		buttonSound = Make.Clip("Button Click");

		audioSourceDefault = EngineHost.BuildPrefab("Audio Source", go => go.AddComponent<AudioSource>());
		// Sounds AudioManager plays by name from its own list (PlaySoundFollowLocalPlayer).
		GameObject hitmarker = EngineHost.BuildPrefab("Audio Sources/hitmarker", go =>
		{
			go.name = "Misc/hitmarker";
			go.AddComponent<AudioSource>().clip = Make.Clip("hitmarker");
		});
		audioSourcesMapped = new GameObject[] { hitmarker };

		grass = EngineHost.BuildPrefab("Grass", go => { });
		grassTall = EngineHost.BuildPrefab("Grass Tall", go => { });

		ragdoll = EngineHost.BuildPrefab("Zombie Ragdoll", go =>
		{
			go.AddComponent<EntityPlayerRagdoll>();
			Rigidbody body = Make.Obj("Body", go.transform).AddComponent<Rigidbody>();
			body.useGravity = false;
		});

		EngineHost.BuildPrefab("Entity Item", go =>
		{
			Make.Layer(go, "Ground Item");
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<Rigidbody>();
			Make.Box(go, Vector3.zero, new Vector3(0.4f, 0.4f, 0.4f));
			go.AddComponent<EntityItem>();
		});

		EngineHost.BuildPrefab("Entity Bullet", go => go.AddComponent<EntityBullet>());

		EngineHost.BuildPrefab("UI ItemStack", UIItemStack);

		zombie = EngineHost.BuildPrefab("Zombie", Zombie);
		player = EngineHost.BuildPrefab("Player", Player);

		HashSet<string> slugs = new HashSet<string>();
		foreach (Item item in Item.itemsList)
		{
			if (item != null && slugs.Add(item.slug))
			{
				EngineHost.BuildPrefab("Item/" + item.slug, go => ItemModel(go, item));
			}
		}
	}

	/// <summary>The folder name of a gun's sounds (GunEventsHandler.audioFolder).</summary>
	public static string GunAudioFolder(Item par1)
	{
		return par1.localName;
	}

	private static void Player(GameObject go)
	{
		go.tag = "Player";
		Make.Layer(go, "Player");
		go.AddComponent<NetworkIdentity>();
		go.AddComponent<Animator>();
		Make.Box(go, new Vector3(0f, 0.9f, 0f), new Vector3(0.6f, 1.8f, 0.6f));

		Transform model = Make.Obj("Model", go.transform).transform;
		Transform client = Make.Obj("Client", go.transform).transform;
		Transform firstPerson = Make.Obj("First Person", client).transform;

		InventoryPlayer inventory = go.AddComponent<InventoryPlayer>();
		inventory.objectHand = Make.Obj("Hand Right", model, new Vector3(0.3f, 1.1f, 0.3f)).transform;
		inventory.objectFPHand = Make.Obj("FP Hand Right", firstPerson, new Vector3(0.25f, 1.0f, 0.5f)).transform;
		inventory.objectFPHandLeft = Make.Obj("FP Hand Left", firstPerson, new Vector3(-0.25f, 1.0f, 0.5f)).transform;
		inventory.armorLocHelmet = Make.Obj("Helmet", model, new Vector3(0f, 1.7f, 0f)).transform;
		inventory.armorLocChest = Make.Obj("Chest", model, new Vector3(0f, 1.3f, 0f)).transform;
		inventory.armorLocHandLeft = Make.Obj("Glove Left", model, new Vector3(-0.3f, 1.1f, 0.3f)).transform;
		inventory.armorLocHandRight = Make.Obj("Glove Right", model, new Vector3(0.3f, 1.1f, 0.3f)).transform;
		inventory.armorLocBootLeft = Make.Obj("Boot Left", model, new Vector3(-0.15f, 0.1f, 0f)).transform;
		inventory.armorLocBootRight = Make.Obj("Boot Right", model, new Vector3(0.15f, 0.1f, 0f)).transform;
		inventory.armorLocBackpack = Make.Obj("Backpack", model, new Vector3(0f, 1.3f, -0.25f)).transform;
		inventory.armorLocGun = Make.Obj("Gun Back", model, new Vector3(0f, 1.3f, -0.3f)).transform;

		InventoryPlayerArmor armor = go.AddComponent<InventoryPlayerArmor>();
		InventoryPlayerGunCrafting bench = go.AddComponent<InventoryPlayerGunCrafting>();
		ContainerCrafting crafting = go.AddComponent<ContainerCrafting>();
		ContainerInventory container = go.AddComponent<ContainerInventory>();
		container.playerInventory = inventory;
		container.playerInventoryArmor = armor;
		container.playerInventoryGunCrafting = bench;
		container.crafting = crafting;
		go.AddComponent<EntityPlayer>();

		GameObject nameTag = Make.Obj("NameTag", go.transform, new Vector3(0f, 2.1f, 0f));
		nameTag.AddComponent<NameTag>();
		nameTag.AddComponent<BillboardObject>();
		Make.Obj("Text", nameTag.transform).AddComponent<TextMesh>();
	}

	private static void Zombie(GameObject go)
	{
		go.tag = "EntityZombie";
		go.AddComponent<NetworkIdentity>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<NavMeshAgent>();
		go.AddComponent<NetworkProximityChecker>();
		Make.Box(go, new Vector3(0f, 0.9f, 0f), new Vector3(0.6f, 1.8f, 0.6f));
		EntityZombie entity = go.AddComponent<EntityZombie>();
		entity.theRagdoll = ragdoll;

		GameObject model = Make.Obj("Model", go.transform);
		model.AddComponent<Animator>();
		model.AddComponent<EntityZombieAnimation>();
	}

	/// <summary>
	/// The stack view: child "UI" holds the count text (0) and the condition bar (1, whose child 1
	/// is the bar image).
	/// </summary>
	private static void UIItemStack(GameObject go)
	{
		go.AddComponent<RectTransform>();
		go.AddComponent<GUIItemStack>();
		Transform ui = Make.UI("UI", go.transform).transform;
		Make.Text("Text Count", ui, string.Empty);
		GameObject condition = Make.UI("Condition", ui);
		Make.Image("Background", condition.transform, Color.black);
		Make.Image("Bar", condition.transform, Color.green);
		condition.SetActive(false);
	}

	/// <summary>
	/// Item models hold their views as children, all hidden until a script shows one: 0 "First
	/// Person" (taken by index), "Held", "Inventory", then "Armor" (index 3) for what can be worn
	/// and "Attached" for attachments. Guns carry a GunEventsHandler whose animation folder holds
	/// the flash (Light, LineRenderer) and the smoke (ParticleSystem), and every view of a gun has
	/// "Attachments/Slot 1..3" and, except on the back, a "Magazine". Sights have a "Lens" with the
	/// scope's fog.
	/// </summary>
	private static void ItemModel(GameObject go, Item item)
	{
		bool gun = item is ItemGun;
		List<GameObject> views = new List<GameObject>();
		views.Add(Make.Obj("First Person", go.transform));
		views.Add(Make.Obj("Held", go.transform));
		views.Add(Make.Obj("Inventory", go.transform));
		if (item is ItemArmor || item is ItemBackpack || gun)
		{
			views.Add(Make.Obj("Armor", go.transform));
		}
		if (item is ItemAttachment)
		{
			GameObject attached = Make.Obj("Attached", go.transform);
			views.Add(attached);
			if (((ItemAttachment)item).craftingIndex == 1)
			{
				GameObject lens = Make.Obj("Lens", attached.transform);
				lens.AddComponent<DynamicFogAndMist.DynamicFog>();
				lens.AddComponent<SightDynFog>();
			}
		}
		if (gun)
		{
			foreach (GameObject view in views)
			{
				Transform attachments = Make.Obj("Attachments", view.transform).transform;
				for (int i = 1; i <= 3; i++)
				{
					Make.Obj("Slot " + i, attachments);
				}
				if (view.name != "Armor")
				{
					Make.Obj("Mesh", Make.Obj("Magazine", view.transform).transform);
				}
			}
			GunEventsHandler handler = go.AddComponent<GunEventsHandler>();
			handler.audioFolder = GunAudioFolder(item);
			GameObject muzzle = Make.Obj("Muzzle", views[0].transform, new Vector3(0f, 0.05f, 0.6f));
			GameObject flash = Make.Obj("Flash", muzzle.transform);
			flash.AddComponent<Light>().enabled = false;
			flash.AddComponent<LineRenderer>().enabled = false;
			Make.Obj("Smoke", muzzle.transform).AddComponent<ParticleSystem>();
			handler.animationFolder = muzzle;
		}
		foreach (GameObject view in views)
		{
			view.SetActive(false);
		}
	}
}
