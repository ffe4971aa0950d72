/*
 * Checks the player's survival rules end to end. Each test starts a fresh game through
 * Game.NewGame, then drives it either with input lines passed to Game.Do (press, hold, wait,
 * frames, click) or by calling game methods such as AttackEntityFrom and OnUpdate directly, and
 * asserts on health, levels, stacks and menus. Give, Zombie and LookFrom stage a held item, a
 * spawned zombie or a view, each running frames so the game reacts before the test acts. Dropped
 * and CallsToDrop turn game state into values the asserts compare. The "game" collection is
 * defined without parallelization, so these tests run one at a time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The player's own needs and windows: armor, consumables, filling, hunger, death, pause.</summary>
[Collection("game")]
public class PlayerTests
{
	/// <summary>Puts a fresh stack into an inventory slot and lets the hand model follow.</summary>
	public static ItemStack Give(EntityPlayer p, Item item, int slot = 0, int size = 1)
	{
		ItemStack stack = new ItemStack(item.itemID, size);
		// Callers keep the returned stack and read its stackSize or itemDamage afterwards to see
		// what the game did with the item in that slot.
		p.inventory.SetItemStackInSlot(stack, slot);
		// Guns keep their fire and reload timers on the shared item across games.
		if (item is ItemGun)
		{
			((ItemGun)item).tickFire = 0;
			((ItemGun)item).tickReload = 0;
		}
		EngineHost.RunFrames(5);
		return stack;
	}

	/// <summary>A zombie spawned on the server as ZombieSpawner does, par1 units in front of the spawn.</summary>
	public static EntityZombie Zombie(float par1)
	{
		// The prefab comes from the asset table; the z offset puts the zombie par1 units along +z
		// from SceneMap.spawn, so Zombie(4f) stands 4 units away.
		GameObject go = Object.Instantiate(Resources.Load<GameObject>("Zombie"), SceneMap.spawn + new Vector3(0, 0, par1), Quaternion.identity);
		NetworkServer.Spawn(go);
		EngineHost.RunFrame();
		EntityZombie zombie = go.GetComponent<EntityZombie>();
		zombie.isOnFire = false;
		return zombie;
	}

	/// <summary>Moves the player to par1 off the spawn and tilts the view down by par2 degrees, as the mouse does.</summary>
	static void LookFrom(EntityPlayer p, Vector3 par1, float par2)
	{
		p.transform.position = SceneMap.spawn + par1;
		// Resetting the axis to 0 stops the turn after the one value; the 20 frames let view and
		// position settle before the next input.
		Game.Do("axis Mouse Y " + (-par2), "axis Mouse Y 0", "frames 20");
	}

	[Fact]
	public void G16_ArmorLowersZombieBite()
	{
		EntityPlayer p = Game.NewGame();
		ItemStack helmet = new ItemStack(Item.ARMOR_KEVLAR_HELMET.itemID, 1);
		ItemStack chest = new ItemStack(Item.ARMOR_KEVLAR_CHEST.itemID, 1);
		p.inventoryArmor.SetItemStackInSlot(helmet, 0);
		p.inventoryArmor.SetItemStackInSlot(chest, 1);
		Zombie(1f);
		// The loop stops at the first drop in health, or after 200 frames if no bite lands.
		for (int i = 0; i < 200 && p.health == 100; i++)
		{
			EngineHost.RunFrame();
		}
		// A bite of 10 less 8% + 12%.
		Assert.Equal(92, p.health);
		// 20% off a bite of 10 leaves 8, so health goes from 100 to 92, and each worn piece wears
		// by one.
		Assert.Equal(1, helmet.itemDamage);
		Assert.Equal(1, chest.itemDamage);
	}

	[Fact]
	public void ArmorProtectsLessWhenWornOnlyInArmorSlots()
	{
		EntityPlayer p = Game.NewGame();
		ItemStack chest = new ItemStack(Item.ARMOR_SCRAP_CHEST.itemID, 1);
		chest.itemDamage = 45;
		p.inventoryArmor.SetItemStackInSlot(chest, 1);
		// Worn to 75%: 10 protection gives 7.5.
		Assert.True(p.AttackEntityFrom(DamageSource.generic, 40));
		// The protection is a percentage: 7.5% of 40 is 3, so 37 is taken and health falls from
		// 100 to 63, while the chest wears from 45 to 46.
		Assert.Equal(100 - 37, p.health);
		Assert.Equal(46, chest.itemDamage);
		// Armor carried in the inventory does not protect.
		p.inventoryArmor.SetItemStackInSlot(null, 1);
		p.inventory.SetItemStackInSlot(chest, 2);
		p.AttackEntityFrom(DamageSource.generic, 10);
		// The full 10 is taken from 63, giving 53, since the chest now sits in the main inventory.
		Assert.Equal(53, p.health);
	}

	[Fact]
	public void G17_DrinkCanteenGivesEmptyCanteen()
	{
		EntityPlayer p = Game.NewGame();
		p.GetWaterLevels().SetWaterLevel(50);
		ItemStack canteen = Give(p, Item.WATER_CANTEEN);
		Game.Do("press Fire2", "wait 1");
		// 50 plus the canteen's 35 gives 85; the used stack is left at 0 and slot 0 holds an empty
		// canteen instead.
		Assert.Equal(85, p.GetWaterLevels().GetWaterLevel());
		Assert.Equal(0, canteen.stackSize);
		Assert.Equal(Item.WATER_CANTEEN_EMPTY.itemID, p.inventory.GetItemStackInSlot(0).itemID);
	}

	/// <summary>The item ids on the ground around the player (the house's loot lies farther away).</summary>
	static int[] Dropped()
	{
		// Sorting by id makes the result independent of the order objects are found in, so asserts
		// can compare whole arrays.
		return Object.FindObjectsOfType<EntityItem>().Where(e => Vector3.Distance(e.transform.position, SceneMap.spawn) < 1f)
			.Select(e => e.GetItemStack().itemID).OrderBy(id => id).ToArray();
	}

	[Fact]
	public void ConsumableRules()
	{
		EntityPlayer p = Game.NewGame();
		// Not thirsty: the drink is kept.
		ItemStack water = Give(p, Item.WATER_BOTTLE);
		Game.Do("press Fire2", "wait 1");
		Assert.Equal(1, water.stackSize);

		// A medpack heals, capped at 100, and clears bleeding and a broken leg; one of two bandages
		// is used even when clicked twice while consuming.
		p.health = 50;
		p.isBleeding = true;
		p.hasBrokenLeg = true;
		Give(p, Item.MEDPACK);
		Game.Do("press Fire2", "wait 1");
		Assert.Equal(100, p.health);
		Assert.False(p.isBleeding);
		Assert.False(p.hasBrokenLeg);
		p.isBleeding = true;
		ItemStack bandages = Give(p, Item.BANDAGE, 0, 2);
		// The second press comes while the first bandage is still being consumed, so only one of
		// the two is taken.
		Game.Do("press Fire2", "press Fire2", "wait 1");
		Assert.Equal(1, bandages.stackSize);

		// Adrenaline stops at 90 seconds; open beans drop their empty can on the ground.
		p.tickAdrenaline = 80;
		Give(p, Item.SYRINGE_ADRENALINE);
		Game.Do("press Fire2", "wait 1");
		Assert.True(p.tickAdrenaline <= 90f && p.tickAdrenaline > 89f);
		p.GetFoodLevels().SetFoodLevel(50);
		Give(p, Item.CANNED_BEANS_OPEN);
		Game.Do("press Fire2", "wait 1");
		// 50 plus the beans' 15 gives 65.
		Assert.Equal(65, p.GetFoodLevels().GetFoodLevel());
		// The can lies within 1 unit of the spawn and is not also put into the inventory.
		Assert.Equal(new[] { 352 }, Dropped());
		Assert.Equal(0, p.inventory.CountItem(352));
	}

	[Fact]
	public void G18_FillCanteenAtPump()
	{
		EntityPlayer p = Game.NewGame();
		ItemStack empty = Give(p, Item.WATER_CANTEEN_EMPTY);
		// 6 units along x and 0.8 along z from the spawn, tilted 30 degrees down, is a spot from
		// which the pump can be used.
		LookFrom(p, new Vector3(6f, 0f, 0.8f), 30f);
		Game.Do("press Fire2", "frames 2");
		Assert.Equal(0, empty.stackSize);
		Assert.Equal(1, p.inventory.CountItem(Item.WATER_CANTEEN.itemID));
	}

	[Fact]
	public void RagCleansInWaterCanteenOnlyAtPump()
	{
		EntityPlayer p = Game.NewGame();
		ItemStack rag = Give(p, Item.RAG_BLOODY);
		ItemStack empty = Give(p, Item.WATER_CANTEEN_EMPTY, 1);
		LookFrom(p, new Vector3(11f, 0f, 0f), 30f);
		// Fire2 on the rag in slot 0, Alpha2 to select slot 1, then Fire2 on the empty canteen
		// from the same spot.
		Game.Do("press Fire2", "frames 2", "press Alpha2", "frames 5", "press Fire2", "frames 2");
		Assert.Same(empty, p.inventory.GetHeldItemStack());
		Assert.Equal(0, rag.stackSize);
		// At 11 units out the rag is cleaned, yet the empty canteen is not filled there.
		Assert.Equal(1, p.inventory.CountItem(Item.RAG.itemID));
		Assert.Equal(1, empty.stackSize);
		Assert.Equal(0, p.inventory.CountItem(Item.WATER_CANTEEN.itemID));
	}

	[Fact]
	public void G19_ThirstDrainsAndHurtsAtZero()
	{
		EntityPlayer p = Game.NewGame();
		// At 20 calls a second the idle rates below give one water point per 12 seconds and one
		// food point per 16, so 12.5 seconds costs water only.
		Game.Do("wait 12.5");
		Assert.Equal(99, p.GetWaterLevels().GetWaterLevel());
		Assert.Equal(100, p.GetFoodLevels().GetFoodLevel());
		p.GetWaterLevels().SetWaterLevel(0);
		// With water at 0, thirst hurts every 12 calls, which is 0.6 seconds, so 1.3 seconds is
		// enough.
		Game.Do("wait 1.3");
		Assert.True(p.health < 100);
	}

	/// <summary>
	/// Fresh levels on each call make every count start alike; both are updated though only one is
	/// checked, and the result is the call number of the first drop below 100, or -1 if none comes
	/// within 999 calls.
	/// </summary>
	static int CallsToDrop(EntityPlayer p, bool walk, bool sprint, bool water)
	{
		p.CmdSetMovement(walk, sprint, false, false);
		FoodLevels food = new FoodLevels();
		WaterLevels drink = new WaterLevels();
		for (int i = 1; i < 1000; i++)
		{
			food.OnUpdate(p);
			drink.OnUpdate(p);
			if ((water ? drink.GetWaterLevel() : food.GetFoodLevel()) < 100)
			{
				return i;
			}
		}
		return -1;
	}

	[Fact]
	public void HungerAndThirstRates()
	{
		EntityPlayer p = Game.NewGame();
		// Calls (20 a second) per point: idle, walking, sprinting.
		Assert.InRange(CallsToDrop(p, false, false, false), 320, 321);
		Assert.InRange(CallsToDrop(p, true, false, false), 240, 241);
		Assert.InRange(CallsToDrop(p, true, true, false), 180, 181);
		Assert.InRange(CallsToDrop(p, false, false, true), 240, 241);
		Assert.InRange(CallsToDrop(p, true, false, true), 200, 201);
		Assert.InRange(CallsToDrop(p, true, true, true), 160, 161);

		// Empty: starvation hurts 2 every 20 calls, thirst 2 every 12, past armor, without bleeding.
		ItemStack helmet = new ItemStack(Item.ARMOR_KEVLAR_HELMET.itemID, 1);
		p.inventoryArmor.SetItemStackInSlot(helmet, 0);
		p.isBleeding = false;
		FoodLevels food = new FoodLevels();
		food.SetFoodLevel(0);
		WaterLevels drink = new WaterLevels();
		drink.SetWaterLevel(0);
		for (int i = 0; i < 60; i++)
		{
			food.OnUpdate(p);
			drink.OnUpdate(p);
		}
		// Over 60 calls starvation hits 60/20 = 3 times and thirst 60/12 = 5 times, so 6 plus 10
		// off 100 leaves 84.
		Assert.Equal(100 - 3 * 2 - 5 * 2, p.health);
		Assert.Equal(0, helmet.itemDamage);
		Assert.False(p.isBleeding);
	}

	[Fact]
	public void G25_DeathMenuAndRespawn()
	{
		EntityPlayer p = Game.NewGame();
		p.health = 5;
		Zombie(1f);
		// Health 5 leaves a single bite to kill; the loop waits up to 200 frames for it.
		for (int i = 0; i < 200 && !p.isDead; i++)
		{
			EngineHost.RunFrame();
		}
		Game.Do("frames 2");
		Assert.True(p.isDead);
		// The log holds the Console output that Game.Boot redirects.
		Assert.Contains("Tester was eaten by a zombie.", Game.log.ToString());
		Assert.NotNull(GameObject.Find("GUI/Death Menu"));
		Game.Do("click GUI/Death Menu/Button Respawn");
		Assert.False(p.isDead);
		Assert.Equal(100, p.health);
		Assert.Null(GameObject.Find("GUI/Death Menu"));
	}

	[Fact]
	public void DeathDropsEverythingOnce()
	{
		EntityPlayer p = Game.NewGame();
		Give(p, Item.APPLE, 3, 2);
		p.inventoryArmor.SetItemStackInSlot(new ItemStack(Item.ARMOR_WOODEN_BOOTS.itemID, 1), 3);
		p.GetComponent<InventoryPlayerGunCrafting>().SetItemStackInSlot(new ItemStack(Item.G17.itemID, 1), 0);
		// 150 kills from full health, so the first call returns true; the second returns false
		// because the player is already dead.
		Assert.True(p.AttackEntityFrom(DamageSource.thirst, 150));
		Assert.False(p.AttackEntityFrom(DamageSource.generic, 10));
		Assert.Contains("Tester died from dehydration.", Game.log.ToString());
		// Dropped sorts by id, so the expected order is that of the ids, not of the gun crafting
		// slot, inventory slot 3 and armor slot 3.
		Assert.Equal(new[] { Item.G17.itemID, Item.APPLE.itemID, Item.ARMOR_WOODEN_BOOTS.itemID }, Dropped());
		Assert.Null(p.inventory.GetItemStackInSlot(3));
		Assert.Null(p.inventoryArmor.GetItemStackInSlot(3));
		// Pause is not offered while dead.
		Game.Do("press Pause", "frames 2");
		Assert.NotNull(GameObject.Find("GUI/Death Menu"));
		Assert.Null(GameObject.Find("GUI/Pause Menu"));
	}

	[Fact]
	public void G26_PauseResumeQuitAndExit()
	{
		EntityPlayer p = Game.NewGame();
		Game.Do("press Pause", "frames 2");
		Assert.NotNull(GameObject.Find("GUI/Pause Menu"));
		Game.Do("click GUI/Pause Menu/Button Resume");
		Assert.Null(GameObject.Find("GUI/Pause Menu"));
		p.GetFoodLevels().SetFoodLevel(42);
		Game.Do("press Pause", "frames 2", "click GUI/Pause Menu/Button Quit", "frames 5");
		// Quit saves the player, so the file read back holds the food level set to 42.
		string file = SavedDataManager.GetPlayerFile("Tester");
		Assert.Contains("42", File.ReadAllText(file));
		Assert.False(NetworkServer.active);
		Assert.Equal("menu", SceneManager.GetActiveScene().name);

		// A second game is needed to test Exit, since Quit has already left the first one in the
		// menu.
		Game.NewGame();
		Game.Do("press Pause", "frames 2", "click GUI/Pause Menu/Button Exit");
		Assert.True(EngineHost.quitRequested);
	}
}
