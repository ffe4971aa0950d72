/*
 * Backpack item whose contents live in its stack's JSON data. SaveInventory writes an inventory
 * there, GetInventory rebuilds one sized by backpackSize, and the description reads the saved
 * count.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ItemBackpack : Item
{
	public int backpackSize = 8;

	public ItemBackpack(int par1, int par2): base(par1)
    {
		backpackSize = par2;
		setStackLimit (1);
    }

    public static void SaveInventory(ItemStack par1, InventoryBackpack par2)
    {
		if (par2 == null) {
			return;
		}

		// Replaces any earlier data rather than merging into it, then stores the count of occupied
		// slots alongside whatever SaveToJSON writes.
		par1.stackData = new JSONObject ();
		int itemsHeld = 0;

		for (int i = 0; i < par2.GetInventorySize (); i++) {
			if (par2.GetItemStackInSlot(i) != null) {
				itemsHeld += 1;
			}
		}

		par1.stackData.Put ("itemsHeld", itemsHeld);

		par2.SaveToJSON (par1.stackData);
    }

	public static InventoryBackpack GetInventory(ItemStack par1)
	{
		// The as cast yields null for a non-backpack item, so the stack must hold an ItemBackpack.
		InventoryBackpack inventory = new InventoryBackpack ((par1.GetItem() as ItemBackpack).backpackSize);

		if (par1.stackData != null && par1.stackData.Count > 0) {
			inventory.LoadFromJSON (par1.stackData);
		}

		return inventory;
	}

	public override void GetDescription(ItemStack par1, List<string> par2)
	{
		int itemsHeld = 0;

		if (par1.stackData != null && par1.stackData.ContainsKey ("itemsHeld")) {
			itemsHeld = par1.stackData["itemsHeld"].AsInt;
		}

		par2.Add ("" + (itemsHeld > 0 ? "<color=cyan>" : "") + "Holding " + itemsHeld + "/" + backpackSize + " Items." + (itemsHeld > 0 ? "</color>" : ""));
		par2.Add ("Place in 'Backpack' Slot to Open!");
	}
}
