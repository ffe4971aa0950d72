using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>The world around the player: zombies, loot, doors, chunks, sound and camera (G23-G32).</summary>
[Collection("game")]
public class WorldTests
{
	static GameObject[] Zombies() => GameObject.FindGameObjectsWithTag("EntityZombie");

	static ZombieSpawner Spawner() => Object.FindObjectsOfType<ZombieSpawner>()[0];

	static Transform Chunk(string name) => GameObject.Find("Terrain/" + name).transform;

	static bool Loaded(string name) => Chunk(name).Find("Layer 1").GetChild(0).GetComponent<MeshRenderer>().enabled;

	/// <summary>
	/// Runs frames until the chunks' grass, read from the files on worker threads, is in place
	/// (at most 20 s of real time; a busy machine slows the threads, not the frames).
	/// </summary>
	static void WaitForGrass()
	{
		string[] chunks = { "39-39", "39-40", "39-41", "40-39", "40-40", "40-41", "41-39", "41-40", "41-41" };
		for (Stopwatch t = Stopwatch.StartNew(); t.ElapsedMilliseconds < 20000 && !chunks.All(c => Chunk(c).Find("Layer 3").childCount == 2); Thread.Sleep(5))
		{
			EngineHost.RunFrame();
		}
	}

	/// <summary>Item entities lying on a loot point of the building (spawned 0.25 above it).</summary>
	static EntityItem[] LootAt(EntityLootable building) => Object.FindObjectsOfType<EntityItem>()
		.Where(e => building.lootPoints.Any(p => Vector3.Distance(e.transform.position, p.position + new Vector3(0, 0.25f, 0)) < 0.01f)).ToArray();

	/// <summary>The loot of the House, 40 units east of the spawn.</summary>
	static EntityItem[] Loot() => LootAt(Object.FindObjectsOfType<EntityLootable>()[0]);

	static AudioSource[] Sounds(string prefix) => GameObject.FindGameObjectWithTag("AudioManager").GetComponentsInChildren<AudioSource>()
		.Where(s => s.clip != null && s.clip.name.StartsWith(prefix)).ToArray();

	static EntityZombie SpawnZombie(Vector3 at)
	{
		Spawner().SpawnZombie(at);
		EngineHost.RunFrame();
		EntityZombie zombie = Zombies().Select(z => z.GetComponent<EntityZombie>()).First(z => Vector3.Distance(z.transform.position, at) < 0.01f);
		// One in 100 starts on fire and burns to death within 20 s.
		zombie.isOnFire = false;
		return zombie;
	}

	[Fact]
	public void G23_ZombiesSpawnAroundThePlayer()
	{
		EntityPlayer player = Game.NewGame();
		EngineHost.RunSeconds(25.5f);
		GameObject[] zombies = Zombies();
		Assert.InRange(zombies.Length, 1, 3);
		foreach (GameObject zombie in zombies)
		{
			// A spot 35-75 units off on each axis, each zombie 1-4 units from the spot.
			Vector3 off = zombie.transform.position - player.transform.position;
			Assert.InRange(Mathf.Abs(off.x), 31f, 79f);
			Assert.InRange(Mathf.Abs(off.z), 31f, 79f);
			// On the chunks' ground, 0.1 above it.
			Assert.Equal(SceneMap.groundLevel + 0.1f, zombie.transform.position.y, 3);
		}
	}

	[Fact]
	public void G23_FarZombiesRemovedAndCapOfTwelvePerPlayer()
	{
		Game.NewGame();
		EntityZombie near = SpawnZombie(SceneMap.spawn + new Vector3(0f, 0.1f, 50f));
		for (int i = 0; i < 11; i++)
		{
			SpawnZombie(SceneMap.spawn + new Vector3(-200f - i * 2, 0.1f, -40f));
		}
		// The despawn pass at 15 s removes the ones more than 180 units from every player.
		EngineHost.RunSeconds(15.5f);
		Assert.Same(near.gameObject, Assert.Single(Zombies()));

		// The spawn pass at 25 s finds the 12 allowed for one player already there.
		for (int i = 0; i < 11; i++)
		{
			SpawnZombie(SceneMap.spawn + new Vector3(-60f - i * 2, 0.1f, -40f));
		}
		EngineHost.RunSeconds(10f);
		Assert.Equal(12, Zombies().Length);
	}

	[Fact]
	public void G24_ZombieChasesBitesAndDiesWithRagdollWhenShot()
	{
		EntityPlayer player = Game.NewGame();
		Assert.True(player.inventory.AddItemStack(new ItemStack(Item.L96A1.itemID, 1)));
		EntityZombie zombie = SpawnZombie(SceneMap.spawn + new Vector3(0f, 0.1f, 8f));
		EngineHost.RunSeconds(5f);
		Assert.InRange(zombie.transform.position.z - SceneMap.spawn.z, 0f, 2f);
		Assert.True(player.health <= 90, "bitten: " + player.health);

		for (int i = 0; i < 4 && zombie != null; i++)
		{
			Game.Do("press Fire1", "frames 75");
		}
		Assert.True(zombie == null);
		EntityPlayerRagdoll ragdoll = Assert.Single(Object.FindObjectsOfType<EntityPlayerRagdoll>());
		// The bullet pushes the body away from the shooter.
		Assert.True(ragdoll.GetComponentInChildren<Rigidbody>().velocity.z > 5f);
	}

	[Fact]
	public void G24_DeadZombieDiesOnceAndDropsFromItsList()
	{
		EntityPlayer player = Game.NewGame();
		int[] allowed = { Item.BONE.itemID, Item.CANNED_BEANS.itemID, Item.RAG_BLOODY.itemID, Item.SODA_COLA.itemID, Item.GOLF_CLUB.itemID, Item.EMPTY_CAN.itemID, Item.CAR_WRENCH.itemID };
		EntityItem[] drops = new EntityItem[0];
		for (int i = 0; i < 40 && drops.Length == 0; i++)
		{
			Vector3 at = SceneMap.spawn + new Vector3(4f + i % 10, 0f, 4f + i / 10);
			EntityZombie zombie = SpawnZombie(at);
			DamageSource hit = new DamageSourceEntity("player", player);
			Assert.True(zombie.AttackEntityFrom(hit, 200));
			Assert.False(zombie.AttackEntityFrom(hit, 200));
			EngineHost.RunFrames(2);
			Assert.True(zombie == null);
			Assert.Equal(i + 1, Object.FindObjectsOfType<EntityPlayerRagdoll>().Length);
			drops = Object.FindObjectsOfType<EntityItem>().Where(e => Vector3.Distance(e.transform.position, at + Vector3.up) < 0.5f).ToArray();
		}
		Assert.NotEmpty(drops);
		Assert.All(drops, d => Assert.Contains(d.GetItemStack().itemID, allowed));

		// Drops fly off at 8 units a second in random directions, west and south too.
		Vector3 from = SceneMap.spawn + new Vector3(0f, 1f, -6f);
		for (int i = 0; i < 8; i++)
		{
			GameObjectUtil.SpawnItemStack(new ItemStack(Item.BONE.itemID, 1), from, true);
		}
		Vector3[] thrown = Object.FindObjectsOfType<EntityItem>().Where(e => Vector3.Distance(e.transform.position, from) < 0.5f)
			.Select(e => e.GetComponent<Rigidbody>().velocity).ToArray();
		Assert.Equal(8, thrown.Length);
		Assert.All(thrown, v => Assert.Equal(8f, v.magnitude, 3));
		Assert.Contains(thrown, v => v.x < 0f);
		Assert.Contains(thrown, v => v.z < 0f);
	}

	[Fact]
	public void G27_LootSpawnsInEachBuildingFromItsTable()
	{
		Game.NewGame();
		EntityLootable[] buildings = Object.FindObjectsOfType<EntityLootable>();
		Assert.Equal(new[] { LootType.RESIDENTAL, LootType.RESIDENTAL_RARE, LootType.INDUSTRIAL, LootType.MEDICAL, LootType.POLICE, LootType.MILITARY },
			buildings.Select(b => b.lootType).ToArray());
		// Each point fills with its type's chance (25 to 65 in 100); the refresh comes back every 90 s.
		EngineHost.RunSeconds(3f);
		for (int i = 0; i < 3 && buildings.Any(b => LootAt(b).Length == 0); i++)
		{
			EngineHost.RunSeconds(90f);
		}
		foreach (EntityLootable building in buildings)
		{
			EntityItem[] loot = LootAt(building);
			Assert.NotEmpty(loot);
			int[] table = LootManager.Instance().GetLootTypeItems(building.lootType).Select(e => e.itemID).ToArray();
			Assert.All(loot, e => Assert.Contains(e.GetItemStack().itemID, table));
		}
	}

	[Fact]
	public void G27_RefreshDoesNotStackAndSkipsHouseBesidePlayer()
	{
		EntityPlayer player = Game.NewGame();
		for (int i = 0; i < 5; i++)
		{
			BuildingManager.singleton.RefreshLoot();
			EngineHost.RunSeconds(0.5f);
		}
		// The loot points of all six buildings queued by those refreshes spawn one per 0.025 s.
		EngineHost.RunSeconds(3f);
		EntityItem[] loot = Loot();
		Assert.NotEmpty(loot);
		Assert.InRange(loot.Length, 1, 6);
		Assert.Equal(loot.Length, loot.Select(e => e.transform.position).Distinct().Count());

		foreach (EntityItem item in loot)
		{
			Object.Destroy(item.gameObject);
		}
		player.transform.position = SceneMap.spawn + new Vector3(40f, 0f, -10f);
		for (int i = 0; i < 3; i++)
		{
			BuildingManager.singleton.RefreshLoot();
			EngineHost.RunSeconds(0.5f);
		}
		Assert.Empty(Loot());
	}

	static EntityDoor StandBeforeDoor(EntityPlayer player)
	{
		// The closed door spans x 35.95..36.05 at z 0..1 off the spawn, the open one x 36..37; the
		// camera looks along +z.
		player.transform.position = SceneMap.spawn + new Vector3(36.02f, 0f, -1.5f);
		EngineHost.RunFrames(20);
		return Object.FindObjectsOfType<EntityDoor>()[0];
	}

	[Fact]
	public void G28_RightClickOpensAndClosesTheDoor()
	{
		EntityPlayer player = Game.NewGame();
		EntityDoor door = StandBeforeDoor(player);
		Game.Do("press Fire2", "frames 2");
		Assert.True(door.isOpen);
		Assert.Equal(90f, door.transform.localEulerAngles.y, 1);
		Game.Do("press Fire2", "frames 2");
		Assert.False(door.isOpen);
		Assert.Equal(0f, door.transform.localEulerAngles.y, 1);
	}

	[Fact]
	public void G28_JoiningPlayerIsSentTheOpenDoors()
	{
		EntityPlayer player = Game.NewGame();
		EntityDoor door = StandBeforeDoor(player);
		Game.Do("press Fire2", "frames 2");
		// Server and client share the door here: turn its view back so only what is sent opens it.
		door.transform.localRotation = Quaternion.identity;
		GameObject joined = Object.Instantiate(Prefabs.player, SceneMap.spawn + new Vector3(5f, 0f, 5f), Quaternion.identity);
		NetworkServer.Spawn(joined);
		EngineHost.RunFrames(2);
		Assert.Equal(90f, door.transform.localEulerAngles.y, 1);
	}

	[Fact]
	public void G29_ChunksAroundThePlayerLoadWithGrassFromTheLayerFiles()
	{
		Game.NewGame();
		EngineHost.RunSeconds(1f);
		WaitForGrass();
		// The spawn stands on chunk 40-40; the files cover it and the chunks around it.
		for (int x = 39; x <= 41; x++)
		{
			for (int z = 39; z <= 41; z++)
			{
				string name = x + "-" + z;
				Assert.True(Loaded(name), name);
				Assert.True(Chunk(name).Find("Layer 2").gameObject.activeSelf);
				// The file of chunk x-z: "Grass" at (8x+2, 3, 8z+3), "Grass Tall" at (8x+5, 3, 8z+6).
				Transform grass = Chunk(name).Find("Layer 3");
				Assert.Equal(2, grass.childCount);
				Assert.Equal(new Vector3(8 * x + 2, 3, 8 * z + 3), grass.GetChild(0).position);
				Assert.Equal("Grass(Clone)", grass.GetChild(0).name);
				Assert.Equal(new Vector3(8 * x + 5, 3, 8 * z + 6), grass.GetChild(1).position);
				Assert.Equal("Grass Tall(Clone)", grass.GetChild(1).name);
			}
		}
	}

	[Fact]
	public void G29_WalkingPastTheUnloadRadiusAndBackUnloadsAndLoadsChunks()
	{
		Game.NewGame();
		// The nearest view the options allow: chunks load within 8 chunks and unload beyond 10
		// (80 units) of the player's chunk.
		SettingsManager.DISTANCE_CHUNK = 8;
		EngineHost.RunSeconds(6f);
		Assert.True(Loaded("40-40"));
		// Sprinting north (+z) for 25 s goes 150 units, from chunk 40-40 to 40-59.
		Game.Do("hold Sprint", "axis Vertical 1", "wait 25", "axis Vertical 0", "wait 12");
		Assert.False(Loaded("40-40"));
		Assert.False(Chunk("40-40").Find("Layer 2").gameObject.activeSelf);
		Assert.Equal(0, Chunk("40-40").Find("Layer 3").childCount);
		Assert.True(Loaded("40-59"));
		Assert.True(Loaded("40-66"));
		Game.Do("axis Vertical -1", "wait 25", "axis Vertical 0", "wait 12");
		Assert.True(Loaded("40-40"));
		Assert.False(Loaded("40-66"));
		Assert.DoesNotContain("Exception", Game.log.ToString());

		System.Collections.Generic.HashSet<int> keys = new System.Collections.Generic.HashSet<int>();
		for (int x = -40; x <= 40; x += 8)
		{
			for (int z = -40; z <= 40; z += 8)
			{
				Assert.True(keys.Add(ChunkCoords.GetKey(x, z)), x + "," + z);
			}
		}
	}

	[Fact]
	public void G29_ThePlayerStopsAtTheWorldsEdgeAndChunksGoOnLoading()
	{
		EntityPlayer player = Game.NewGame();
		SettingsManager.DISTANCE_CHUNK = 8;
		// Near the north edge (z 640, the end of chunk row 79); sprinting on for 3 s would go 18 units.
		player.transform.position = new Vector3(SceneMap.spawn.x, SceneMap.groundLevel, 630f);
		EngineHost.RunSeconds(6f);
		Game.Do("hold Sprint", "axis Vertical 1", "wait 3", "axis Vertical 0", "axis Horizontal 1", "wait 1");
		Assert.InRange(player.transform.position.z, 638f, 640f);
		Assert.True(player.transform.position.x > SceneMap.spawn.x + 5f);
		// Back south two chunks, from row 79 to 77: row 69 comes into the view and loads.
		Assert.False(Loaded("41-69"));
		Game.Do("axis Horizontal 0", "axis Vertical -1", "wait 3", "axis Vertical 0", "wait 12");
		Assert.True(Loaded("41-69"));
		Assert.DoesNotContain("Exception", Game.log.ToString());

		// A view update with no chunk below the player (put past the edge) finds nothing to load,
		// and the next one, back on the map, loads as before.
		player.transform.position = new Vector3(SceneMap.spawn.x, SceneMap.groundLevel, 700f);
		EngineHost.RunSeconds(6f);
		player.transform.position = new Vector3(SceneMap.spawn.x, SceneMap.groundLevel, 480f);
		Assert.False(Loaded("40-55"));
		EngineHost.RunSeconds(12f);
		Assert.True(Loaded("40-55"));
		Assert.DoesNotContain("Exception", Game.log.ToString());
	}

	/// <summary>The first sound of that name that plays within the time (sources are pooled).</summary>
	static AudioSource PlayedWithin(float seconds, string prefix)
	{
		for (int i = 0; i < seconds / EngineHost.FrameTime; i++)
		{
			EngineHost.RunFrame();
			AudioSource playing = Sounds(prefix).FirstOrDefault(s => s.isPlaying);
			if (playing != null)
			{
				return playing;
			}
		}
		return null;
	}

	[Fact]
	public void G30_AmbienceNearThePlayerAndShotEffects()
	{
		EntityPlayer player = Game.NewGame();
		// The first wind plays once the player is found.
		AudioSource wind = PlayedWithin(11f, "Wind");
		Assert.NotNull(wind);
		Vector3 off = wind.transform.position - player.transform.position;
		Assert.InRange(Mathf.Abs(off.x), 0f, 2f);
		Assert.InRange(off.y, 0f, 2f);
		SettingsManager.theSettings.Put("toggleAmbience", (object)false);
		// The wind playing now (1 s clips) ends; no other comes.
		EngineHost.RunSeconds(1.1f);
		Assert.Null(PlayedWithin(11f, "Wind"));

		// A shot at the ground ahead: the gun's sound, a bullet hole and a dirt sound where it hit.
		Assert.True(player.inventory.AddItemStack(new ItemStack(Item.L96A1.itemID, 1)));
		Game.Do("axis Mouse X 45", "axis Mouse X 0", "axis Mouse Y -60", "axis Mouse Y 0", "frames 20", "press Fire1");
		Assert.True(Assert.Single(Sounds(Item.L96A1.localName + " Fired")).isPlaying);
		ParticleSystem hole = GameObject.FindGameObjectWithTag("ParticleEffectManager").GetComponentsInChildren<ParticleSystem>()
			.Single(p => p.name.StartsWith("Impact Bullethole"));
		Assert.True(hole.isPlaying);
		Assert.Equal(SceneMap.groundLevel, hole.transform.position.y, 2);
		Assert.Equal(hole.transform.position, Assert.Single(Sounds("Impacts/dirt")).transform.position);
	}

	[Fact]
	public void G31_MouseTurnsTheViewRecoilKicksAndFogFollowsChunkDistance()
	{
		EntityPlayer player = Game.NewGame();
		ClientCamera cam = ClientCamera.Instance();
		Game.Do("axis Mouse X 30", "axis Mouse X 0", "axis Mouse Y 10", "axis Mouse Y 0", "frames 2");
		Assert.Equal(30f, cam.GetRotationYaw(), 2);
		Assert.Equal(10f, cam.GetRotationPitch(), 2);
		Assert.Equal(30f, player.transform.eulerAngles.y, 1);
		Game.Do("axis Mouse Y 500", "axis Mouse Y 0");
		Assert.Equal(70f, cam.GetRotationPitch(), 2);
		Game.Do("axis Mouse Y -60", "axis Mouse Y 0");

		Assert.True(player.inventory.AddItemStack(new ItemStack(Item.L96A1.itemID, 1)));
		Game.Do("frames 20", "press Fire1", "frames 20");
		Assert.True(cam.GetRotationPitch() > 10.5f, "kicked up: " + cam.GetRotationPitch());

		// Key 6 toggles third person only in the debug build.
		Game.Do("press Alpha6", "frames 2");
		Assert.True(cam.IsFirstPerson());

		DynamicFogAndMist.DynamicFog fog = cam.GetComponent<DynamicFogAndMist.DynamicFog>();
		Assert.Equal(17 * 0.14f / 20, fog.distance, 4);
		SettingsManager.DISTANCE_CHUNK = 10;
		Game.Do("frames 1");
		Assert.Equal(0.07f, fog.distance, 4);
	}

	[Fact]
	public void G32_HoldingPlayerListShowsNamesAndSlots()
	{
		Game.NewGame();
		EngineHost.RunSeconds(1.1f);
		string shown = Game.Do("hold Player List", "frames 1", "screen");
		Assert.Contains("GUI/HUD/Player List/Text Title: Player List: 1/" + NetworkManager.singleton.maxConnections, shown);
		Assert.Contains("GUI/HUD/Player List/Text 1: Tester\\n", shown);
		Assert.DoesNotContain("Player List/", Game.Do("release Player List", "frames 1", "screen"));
	}

	[Fact]
	public void G20_CurvedRaycastDropStartsAtTheDropOffDistance()
	{
		Game.Boot();
		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(0f, 0f, 60f);
		wall.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 10f);
		// Ten 10-unit segments; the drop begins after 50 units, so the sixth segment falls 1 unit.
		CurvedRaycastHit hit = GameObjectUtil.RaycastCurved(new Vector3(0f, 10f, 0f), Vector3.forward, 100f, 10, 50f, 1f, false);
		Assert.Equal(55f, hit.vecHit.z, 3);
		Assert.Equal(9.5f, hit.vecHit.y, 3);
		Assert.Equal(wall.transform, hit.objectHit);
		Assert.Null(GameObjectUtil.RaycastCurved(new Vector3(0f, 10f, 0f), Vector3.back, 100f, 10, 50f, 1f, false));
	}
}
