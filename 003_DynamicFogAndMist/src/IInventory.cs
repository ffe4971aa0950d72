/*
 * Contract for an Int32-indexed ItemStack container with a size query and SimpleJSON save and
 * load.
 */
using System;

public interface IInventory
{
	void SetItemStackInSlot(ItemStack par1, Int32 par2);

	void DecreaseItemStackInSlot(Int32 par1, Int32 par2);

	ItemStack GetItemStackInSlot(Int32 par1);

	Int32 GetInventorySize();

	void SaveToJSON(SimpleJSON.JSONObject par1);

	void LoadFromJSON(SimpleJSON.JSONObject par1);
}
