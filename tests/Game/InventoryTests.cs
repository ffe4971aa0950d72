/*
 * Drives the player's inventory through the running game by sending key presses, clicks and hovers
 * to GUI objects named by path, then checks the slots, the stack on the cursor (mouseStack) and
 * the item entities on the ground. Each test calls Start, which boots a new game and replaces the
 * shared static player, so inv and cont always read the current player's components. Hotbar slots
 * are 0 to 4 and Bag slot n is inventory slot n + 5, so stacks given to Start fill the hotbar
 * first and then the bag. Opening, clicking and closing must happen in the order shown, because a
 * rejected click leaves the stack on the cursor for the next click.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[Collection("game")]
public class InventoryTests
{
	/// <summary>
	/// Hot and Bag end in "Slot (" so a caller appends the index and ")", e.g. Hot + "0)" gives
	/// "GUI/Inventory/Hotbar/Slot (0)".
	/// </summary>
	const string Inv = "GUI/Inventory/";
	const string Hot = Inv + "Hotbar/Slot (";
	const string Bag = Inv + "Slots/Slot (";

	/// <summary>
	/// Set by Start on every test; inv and cont are properties, so they never keep a component of a
	/// player from an earlier test.
	/// </summary>
	static EntityPlayer player;
	static InventoryPlayer inv => player.inventory;
	static ContainerInventory cont => player.GetComponent<ContainerInventory>();

	/// <summary>
	/// Every given stack must fit, and they land in slot order: the first in hotbar slot 0, the
	/// sixth in Bag slot 0. The five frames let the HUD show the held item before a test reads the
	/// screen.
	/// </summary>
	static EntityPlayer Start(params ItemStack[] stacks)
	{
		player = Game.NewGame();
		foreach (ItemStack s in stacks)
		{
			Assert.True(inv.AddItemStack(s));
		}
		Game.Do("frames 5");
		return player;
	}

	/// <summary>
	/// Builds a new stack from the item's id and count, so each call gives a separate stack object.
	/// </summary>
	static ItemStack S(Item item, int size) => new ItemStack(item.itemID, size);

	/// <summary>
	/// The same key closes the window again, which the tests use to check what closing drops or
	/// saves.
	/// </summary>
	static void Open() => Game.Do("press Inventory", "frames 3");

	/// <summary>Item entities near the player (the house's loot lies 40 units away).</summary>
	static EntityItem[] Ground() => Object.FindObjectsOfType<EntityItem>()
		.Where(e => Vector3.Distance(e.transform.position, player.transform.position) < 5f).ToArray();

	/// <summary>
	/// Alpha2 selects slot index 1, and a scroll of -1 moves one slot forward, from slot 1 to the
	/// katana in slot 2.
	/// </summary>
	[Fact]
	public void G9_KeysAndScrollChangeHeldSlotAndHudName()
	{
		Start(S(Item.WATER_BOTTLE, 1), S(Item.APPLE, 2), S(Item.KATANA, 1));
		Assert.Contains("Text Item Held: Water Bottle", Game.Do("screen"));

		Game.Do("press Alpha2", "frames 2");
		Assert.Equal(1, inv.currentSlot);
		Assert.Contains("Text Item Held: Apple", Game.Do("screen"));

		// Setting the wheel back to 0 keeps the following frames from reading a second scroll
		// step.
		Game.Do("axis Mouse ScrollWheel -1", "axis Mouse ScrollWheel 0", "frames 2");
		Assert.Equal(2, inv.currentSlot);
		Assert.Contains("Text Item Held: Katana", Game.Do("screen"));

		// Scrolling up from slot 0 wraps to slot 4 (empty: no name).
		Game.Do("press Alpha1", "axis Mouse ScrollWheel 1", "axis Mouse ScrollWheel 0", "frames 2");
		Assert.Equal(4, inv.currentSlot);
		// An empty slot leaves the name empty, so the label is followed straight by the line
		// break.
		Assert.Contains("Text Item Held: \n", Game.Do("screen"));
	}

	[Fact]
	public void G10_ClicksSplitMoveMergeTooltipAndCloseDrops()
	{
		Start(S(Item.WOODEN_PLANKS, 10));
		Open();
		Assert.NotNull(GameObject.Find("GUI/Inventory"));
		Game.Do("hover " + Hot + "0)", "frames 2");
		Assert.Contains("GUI/ItemLore/Lore/Text Name:  Wooden Planks", Game.Do("screen"));

		// A right click on the 10 planks takes half: 5 go onto the cursor and 5 stay in slot 0.
		Game.Do("click-right " + Hot + "0)");
		Assert.Equal(5, cont.mouseStack.stackSize);
		Assert.Equal(5, inv.GetItemStackInSlot(0).stackSize);
		// Bag slot 0 is inventory slot 5, which is why the next assertion reads slot 5.
		Game.Do("click " + Bag + "0)");
		Assert.Null(cont.mouseStack);
		Assert.Equal(5, inv.GetItemStackInSlot(5).stackSize);
		Game.Do("click " + Bag + "0)", "click " + Hot + "0)");
		Assert.Null(inv.GetItemStackInSlot(5));
		Assert.Equal(10, inv.GetItemStackInSlot(0).stackSize);

		// All 10 planks are taken back onto the cursor before closing, so closing has to drop them
		// as one entity of 10.
		Game.Do("click " + Hot + "0)", "press Inventory", "frames 3");
		Assert.Null(GameObject.Find("GUI/Inventory"));
		Assert.Null(cont.mouseStack);
		Assert.Equal(0, inv.CountItem(Item.WOODEN_PLANKS.itemID));
		EntityItem dropped = Assert.Single(Ground());
		Assert.Equal(Item.WOODEN_PLANKS.itemID, dropped.GetItemStack().itemID);
		Assert.Equal(10, dropped.GetItemStack().stackSize);
	}

	[Fact]
	public void G10_SlotRulesArmorGunBenchBackpack()
	{
		// The order puts the helmet, G17, red dot, grip and red backpack in hotbar slots 0 to 4,
		// the blue backpack in Bag slot 0 and the katana in Bag slot 1.
		Start(S(Item.ARMOR_WOODEN_HELMET, 1), S(Item.G17, 1), S(Item.ATTACHMENT_REDDOT, 1), S(Item.ATTACHMENT_GRIP, 1),
			S(Item.BACKPACK_MEDIUM_RED, 1), S(Item.BACKPACK_MEDIUM_BLUE, 1), S(Item.KATANA, 1));
		InventoryPlayerArmor armor = cont.playerInventoryArmor;
		InventoryPlayerGunCrafting bench = cont.playerInventoryGunCrafting;
		string arm = Inv + "Armor/Slot (", b = Inv + "Gun Crafting/Slots/Slot (";
		Open();
		// The Gun category shows the crafting bench, so its slots can be clicked.
		Game.Do("click " + Inv + "Categories/Button Gun");

		// helmet: not in the chest slot, yes in the helmet slot
		Game.Do("click " + Hot + "0)", "click " + arm + "1)");
		Assert.Null(armor.GetItemStackInSlot(1));
		Game.Do("click " + arm + "0)");
		Assert.Equal(Item.ARMOR_WOODEN_HELMET.itemID, armor.GetItemStackInSlot(0).itemID);
		// katana: not in the gun slot; gun: yes
		Game.Do("click " + Bag + "1)", "click " + arm + "5)");
		Assert.Null(armor.GetItemStackInSlot(5));
		Game.Do("click " + Bag + "1)");

		// bench: nothing but a gun while empty, the gun only in slot 0
		Game.Do("click " + Hot + "2)", "click " + b + "1)");
		Assert.Null(bench.GetItemStackInSlot(1));
		// The red dot goes back to hotbar slot 2 and the G17 is taken from slot 1; bench slot 1
		// refuses the gun as well, and only slot 0 takes it.
		Game.Do("click " + Hot + "2)", "click " + Hot + "1)", "click " + b + "1)");
		Assert.Null(bench.GetItemStackInSlot(1));
		Game.Do("click " + b + "0)");
		Assert.Equal(Item.G17.itemID, bench.GetItemStackInSlot(0).itemID);
		// grip: not allowed on a G17; red dot: only in its own slot 1
		Game.Do("click " + Hot + "3)", "click " + b + "2)");
		Assert.Null(bench.GetItemStackInSlot(2));
		// The grip goes back to hotbar slot 3 and the red dot is taken instead; bench slot 2
		// refuses it too.
		Game.Do("click " + Hot + "3)", "click " + Hot + "2)", "click " + b + "2)");
		Assert.Null(bench.GetItemStackInSlot(2));
		Game.Do("click " + b + "1)");
		Assert.Equal(Item.ATTACHMENT_REDDOT.itemID, bench.GetItemStackInSlot(1).itemID);

		// backpack: worn in slot 4; a second one neither there nor inside the first
		Game.Do("click " + Hot + "4)", "click " + arm + "4)", "frames 3");
		Assert.Equal(Item.BACKPACK_MEDIUM_RED.itemID, armor.GetItemStackInSlot(4).itemID);
		// The blue backpack is taken from Bag slot 0 and tried on armor slot 4 and inside the worn
		// backpack; container slot 30 is checked to stay empty, and the blue backpack is still on
		// the cursor.
		Game.Do("click " + Bag + "0)", "click " + arm + "4)", "click " + Inv + "Backpack Medium/Slots/Slot (0)");
		Assert.Equal(Item.BACKPACK_MEDIUM_RED.itemID, armor.GetItemStackInSlot(4).itemID);
		Assert.Equal(Item.BACKPACK_MEDIUM_BLUE.itemID, cont.mouseStack.itemID);
		Assert.Null(cont.GetContainerSlot(30).content);
	}

	[Fact]
	public void G10_StackLimitsOnMergeAndSplit()
	{
		Start();
		// Slots 0 to 2 hold 10, 6 and 10 planks, and slot 3 an apple, so merges can reach the
		// limit of 16.
		int[] sizes = { 10, 6, 10 };
		for (int i = 0; i < 3; i++)
		{
			inv.SetItemStackInSlot(S(Item.WOODEN_PLANKS, sizes[i]), i);
		}
		inv.SetItemStackInSlot(S(Item.APPLE, 1), 3);
		Game.Do("frames 5");
		Open();
		// left click merges up to the limit (16), the rest stays on the cursor
		Game.Do("click " + Hot + "2)", "click " + Hot + "0)");
		Assert.Equal(16, inv.GetItemStackInSlot(0).stackSize);
		Assert.Equal(4, cont.mouseStack.stackSize);
		// right click adds one; onto a full stack a left click swaps
		Game.Do("click-right " + Hot + "1)");
		Assert.Equal(7, inv.GetItemStackInSlot(1).stackSize);
		// Slot 0 already holds 16, so the click swaps: slot 0 gets the 3 and the cursor the 16.
		Game.Do("click " + Hot + "0)");
		Assert.Equal(3, inv.GetItemStackInSlot(0).stackSize);
		Assert.Equal(16, cont.mouseStack.stackSize);
		// right click on an odd stack takes the larger half; into an empty slot it puts one
		Game.Do("click " + Hot + "2)", "click-right " + Hot + "1)");
		Assert.Equal(4, cont.mouseStack.stackSize);
		Assert.Equal(3, inv.GetItemStackInSlot(1).stackSize);
		// One of the 4 goes into empty slot 4, and the left click puts the other 3 onto it, giving
		// 4.
		Game.Do("click-right " + Hot + "4)");
		Assert.Equal(1, inv.GetItemStackInSlot(4).stackSize);
		Game.Do("click " + Hot + "4)");
		Assert.Null(cont.mouseStack);
		Assert.Equal(4, inv.GetItemStackInSlot(4).stackSize);
		// another item is swapped, not merged
		Game.Do("click " + Hot + "3)", "click " + Hot + "4)");
		Assert.Equal(Item.APPLE.itemID, inv.GetItemStackInSlot(4).itemID);
		// The planks from the swap go into slot 3, which the apple left empty.
		Game.Do("click " + Hot + "3)");
		// adding fills the open stacks in slot order before any free slot
		Assert.True(inv.AddItemStack(S(Item.WOODEN_PLANKS, 30)));
		Assert.Equal(new[] { 16, 16, 16, 8 }, new[] { 0, 1, 2, 3 }.Select(i => inv.GetItemStackInSlot(i).stackSize));
		Assert.Null(inv.GetItemStackInSlot(5));
	}

	[Fact]
	public void G11_DropKeyOverSlotAndClickOutsideSpawnItems()
	{
		// The planks, apples and katana lie in hotbar slots 0, 1 and 2; Alpha3 selects slot 2.
		Start(S(Item.WOODEN_PLANKS, 10), S(Item.APPLE, 3), S(Item.KATANA, 1));
		// window closed: the key drops the held stack
		Game.Do("press Alpha3", "press Drop Items", "frames 2");
		Assert.Null(inv.GetItemStackInSlot(2));
		Assert.Equal(Item.KATANA.itemID, Assert.Single(Ground()).GetItemStack().itemID);
		// Removing the katana leaves only the planks for the next single-entity check.
		Object.Destroy(Ground()[0].gameObject);
		Open();
		// With the window open, the drop key drops the stack under the mouse in slot 0, not the
		// selected katana slot.
		Game.Do("hover " + Hot + "0)", "press Drop Items", "frames 2");
		Assert.Null(inv.GetItemStackInSlot(0));
		EntityItem planks = Assert.Single(Ground());
		Assert.Equal(10, planks.GetItemStack().stackSize);
		Assert.Equal(Item.WOODEN_PLANKS.itemID, planks.GetItemStack().itemID);

		// with a stack on the cursor: right click outside drops one, left click the rest
		Game.Do("click " + Hot + "1)", "hover " + Inv + "Categories", "press Fire2", "frames 2");
		Assert.Equal(2, cont.mouseStack.stackSize);
		Game.Do("press Fire1", "frames 2");
		Assert.Null(cont.mouseStack);
		// The planks also lie within reach, so the apples are picked out by item id and sorted,
		// making the check independent of the order found.
		int[] apples = Ground().Where(e => e.GetItemStack().itemID == Item.APPLE.itemID).Select(e => e.GetItemStack().stackSize).OrderBy(n => n).ToArray();
		Assert.Equal(new[] { 1, 2 }, apples);
	}

	/// <summary>
	/// Places the stack 1.5 units ahead of the camera along the view and spawns it on the server,
	/// so the pick-up ray of the next test hits it.
	/// </summary>
	static EntityItem PutInSight(ItemStack stack)
	{
		Transform eye = player.GetClientCamera().transform;
		EntityItem item = EntityItem.CreateEntityItem(stack, eye.position + eye.forward * 1.5f);
		NetworkServer.Spawn(item.gameObject);
		Game.Do("frames 2");
		return item;
	}

	[Fact]
	public void G12_RightClickPicksUpItemEntity()
	{
		Start(S(Item.WOODEN_PLANKS, 10));
		EntityItem item = PutInSight(S(Item.WOODEN_PLANKS, 5));
		Game.Do("press Fire2", "frames 2");
		// A destroyed Unity object compares equal to null with ==, though the C# reference itself
		// is not null, so Assert.Null would fail here.
		Assert.True(item == null);
		Assert.Equal(15, inv.GetItemStackInSlot(0).stackSize);
	}

	[Fact]
	public void G12_FullInventoryLeavesItemOnGround()
	{
		Start();
		// The twenty single katanas fill every slot, as the failing twenty-first add shows.
		for (int i = 0; i < 20; i++)
		{
			Assert.True(inv.AddItemStack(S(Item.KATANA, 1)));
		}
		Assert.False(inv.AddItemStack(S(Item.KATANA, 1)));
		EntityItem item = PutInSight(S(Item.APPLE, 1));
		Game.Do("press Fire2", "frames 2");
		Assert.Same(item, Assert.Single(Ground()));
		Assert.Equal(0, inv.CountItem(Item.APPLE.itemID));
	}

	const string Recipes = Inv + "Recipes/Recipe Slots/";
	const string CraftButton = Inv + "Recipe Information/Button";

	[Fact]
	public void G13_CraftRowsBeyondTheSecond()
	{
		// The rag sits in slot 0 and the 3 scrap metal in slot 1.
		Start(S(Item.RAG, 1), S(Item.SCRAP_METAL, 3));
		Open();
		Game.Do("click " + Inv + "Categories/Button Material", "frames 5");
		// Material: Scrap Metal, Wooden Planks, Ball of String
		Assert.Contains(Recipes + "Recipe Slot(Clone)#1/Text Title:   Ball of String", Game.Do("screen"));
		Game.Do("click " + Recipes + "Recipe Slot(Clone)#1", "click " + CraftButton, "frames 2");
		Assert.Contains("Text Crafting: Crafting...", Game.Do("screen"));
		Game.Do("wait 1.5");
		Assert.Equal(0, inv.CountItem(Item.RAG.itemID));
		Assert.Equal(4, inv.CountItem(Item.STRING.itemID));
		// Armor: four wooden pieces, then Scrap M Helmet, Chestplate, Gloves, Boots (the eighth row)
		Game.Do("click " + Inv + "Categories/Button Armor", "frames 5");
		Game.Do("click " + Recipes + "Recipe Slot(Clone)#6", "click " + CraftButton, "wait 3.5");
		Assert.Equal(0, inv.CountItem(Item.SCRAP_METAL.itemID));
		Assert.Equal(1, inv.CountItem(Item.ARMOR_SCRAP_BOOTS.itemID));
	}

	[Fact]
	public void G13_MissingInputsFullInventoryAndClosing()
	{
		// The can and the logs fill slots 0 and 1, and the 18 katanas fill the other slots, so any
		// crafted output cannot be stored.
		Start(S(Item.EMPTY_CAN, 1), S(Item.WOOD_LOG, 2));
		for (int i = 0; i < 18; i++)
		{
			inv.AddItemStack(S(Item.KATANA, 1));
		}
		Open();
		Game.Do("click " + Inv + "Categories/Button Material", "frames 5");
		// Scrap Metal needs 2 cans: the button stays off, crafting does not start
		Game.Do("click " + Recipes + "Recipe Slot", "click " + CraftButton, "wait 2.5");
		Assert.False(player.GetComponent<ContainerCrafting>().isCrafting);
		Assert.Equal(1, inv.CountItem(Item.EMPTY_CAN.itemID));
		// planks do not fit: dropped on the ground
		Game.Do("click " + Recipes + "Recipe Slot(Clone)", "click " + CraftButton, "wait 1.6");
		Assert.Equal(1, inv.CountItem(Item.WOOD_LOG.itemID));
		Assert.Equal(4, Assert.Single(Ground()).GetItemStack().stackSize);
		// closing the window cancels a craft
		Game.Do("click " + CraftButton, "frames 5", "press Inventory", "wait 1.6");
		Assert.Equal(1, inv.CountItem(Item.WOOD_LOG.itemID));
		Assert.Single(Ground());
	}

	[Fact]
	public void G14_AttachmentOnBenchStoredInGunAndShown()
	{
		Start(S(Item.AK47, 1), S(Item.ATTACHMENT_GRIP, 1));
		string b = Inv + "Gun Crafting/Slots/Slot (";
		Open();
		Game.Do("click " + Inv + "Categories/Button Gun", "click " + Hot + "0)", "click " + b + "0)", "frames 2");
		// The screen shows line breaks in this text as a backslash and n, hence the escaped
		// sequence.
		Assert.Contains("Gun Info: Information\\nDamage: 45\\nRecoil: 0.8\\n", Game.Do("screen"));
		Game.Do("click " + Hot + "1)", "click " + b + "2)", "frames 2");
		// The grip scales the recoil by 0.92, so 0.8 becomes 0.736; the string is built from the
		// float as the game prints it.
		float recoil = 0.92f * 0.8f;
		Assert.Contains("Recoil: " + recoil + "\\n", Game.Do("screen"));

		// Taking the gun off the bench and back into hotbar slot 0 stores the grip in the gun's
		// attachment index 1 and empties bench slot 2.
		Game.Do("click " + b + "0)", "click " + Hot + "0)", "frames 3");
		ItemStack gun = inv.GetItemStackInSlot(0);
		Assert.Same(Item.ATTACHMENT_GRIP, ItemGun.GetAttachment(gun, 1));
		Assert.Equal(0, inv.CountItem(Item.ATTACHMENT_GRIP.itemID));
		Assert.Null(cont.playerInventoryGunCrafting.GetItemStackInSlot(2));
		Game.Do("hover " + Hot + "0)", "frames 2");
		Assert.Contains("Recoil: " + recoil + "\\n", Game.Do("screen"));
	}

	[Fact]
	public void G15_BackpackKeepsContentsOffAndOn()
	{
		Start(S(Item.BACKPACK_MEDIUM_RED, 1), S(Item.APPLE, 3));
		string arm = Inv + "Armor/Slot (4)", pack = Inv + "Backpack Medium/Slots/Slot (0)";
		Open();
		// The backpack goes into armor slot 4, then the 3 apples go from hotbar slot 1 into its
		// first slot.
		Game.Do("click " + Hot + "0)", "click " + arm, "frames 3");
		Game.Do("click " + Hot + "1)", "click " + pack, "frames 3");
		Assert.Null(inv.GetItemStackInSlot(1));

		Game.Do("click " + arm, "click " + Hot + "0)", "frames 3");
		Assert.Null(GameObject.Find(pack));
		ItemStack bag = inv.GetItemStackInSlot(0);
		Assert.Equal(3, ItemBackpack.GetInventory(bag).GetItemStackInSlot(0).stackSize);
		Game.Do("hover " + Hot + "0)", "frames 2");
		// The tooltip counts the one filled slot out of eight, not the three apples.
		Assert.Contains("Holding 1/8 Items.", Game.Do("screen"));

		Game.Do("click " + Hot + "0)", "click " + arm, "frames 3");
		ContainerGUISlot shown = GameObject.Find(pack).GetComponent<ContainerGUISlot>();
		Assert.Equal(Item.APPLE.itemID, shown.content.itemID);
		Assert.Equal(3, shown.content.stackSize);
		// closing the window saves the worn backpack's contents into its stack data too
		Game.Do("click " + pack, "click " + Hot + "1)", "press Inventory", "frames 3");
		Assert.Equal(0, cont.playerInventoryArmor.GetItemStackInSlot(4).stackData["itemsHeld"].AsInt);
	}

	[Fact]
	public void G14_GunBackOnBenchGivesPartsBackAndClosingDropsBench()
	{
		ItemStack gun = S(Item.AK47, 1);
		// The grip is set as attachment 1 before Start, so the gun enters the game already fitted.
		ItemGun.SetAttachment(gun, 1, Item.ATTACHMENT_GRIP.itemID);
		Start(gun);
		InventoryPlayerGunCrafting bench = cont.playerInventoryGunCrafting;
		Open();
		Game.Do("click " + Inv + "Categories/Button Gun", "click " + Hot + "0)", "click " + Inv + "Gun Crafting/Slots/Slot (0)");
		Assert.Equal(Item.ATTACHMENT_GRIP.itemID, bench.GetItemStackInSlot(2).itemID);
		Assert.Null(ItemGun.GetAttachment(bench.GetItemStackInSlot(0), 1));

		Game.Do("press Inventory", "frames 3");
		Assert.Null(bench.GetItemStackInSlot(0));
		Assert.Null(bench.GetItemStackInSlot(2));
		// Item ids are sorted, so the check does not rest on the order in which the entities are
		// found.
		Assert.Equal(new[] { Item.AK47.itemID, Item.ATTACHMENT_GRIP.itemID }, Ground().Select(e => e.GetItemStack().itemID).OrderBy(i => i));
	}
}
