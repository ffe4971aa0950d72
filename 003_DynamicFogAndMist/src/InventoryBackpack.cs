/*
 * A fixed-size array of item stacks whose length comes from the constructor, with JSON
 * persistence. SaveToJSON writes the slot count plus a "slot" + index entry for each non-empty
 * slot only. LoadFromJSON reads the count back and sets each slot, leaving it null where the entry
 * is missing.
 */
using UnityEngine;
using SimpleJSON;

public class InventoryBackpack : IInventory {
	
	private ItemStack[] itemStacks = new ItemStack[8];

	public InventoryBackpack(int par1) {
		this.itemStacks = new ItemStack[par1];
	}

	public void SetItemStackInSlot(ItemStack par1, int par2) {
		// Indices at or past the end are logged and ignored.
		if(par2 >= itemStacks.Length) {
			Debug.Log("SetItemStackInSlot Out of Bounds! Slot: "+par2);
			return;
		}
		itemStacks[par2] = par1;
	}

	public void DecreaseItemStackInSlot(int par1, int par2) {
		ItemStack iStack = this.itemStacks[par1];
		if(iStack != null) {
			// The stack is reduced in place; for example, 5 minus 3 leaves 2, while 5 minus 5
			// clears the slot.
			iStack.stackSize -= par2;
			if(iStack.stackSize <= 0) {
				itemStacks[par1] = null;
			}
		}
	}

	public ItemStack GetItemStackInSlot(int par1) {
		if(par1 < this.GetInventorySize()) {
			return this.itemStacks[par1];
		}
		return null;
	}
	
	public int GetInventorySize() {
		return this.itemStacks.Length;
	}

	public void SaveToJSON(JSONObject par1) {
		par1.Put("invSlots", this.GetInventorySize());
		for(int i = 0; i < this.GetInventorySize(); i++) {
			ItemStack stack = GetItemStackInSlot(i);
			if(stack != null) {
				JSONObject json = new JSONObject();
				stack.SaveToJSON(json);
				par1.Add("slot"+i, json);
			}
		}
	}

	public void LoadFromJSON(JSONObject par1) {
		if(par1 != null && par1.ContainsKey("invSlots")) {
			int invSize = par1["invSlots"];
			// If the saved count exceeds this backpack's size, the extra slots are logged and
			// skipped by SetItemStackInSlot.
			for(int i = 0; i < invSize; i++) {
				ItemStack stack = null;
				if(par1.ContainsKey("slot"+i)) {
					JSONObject jso = (JSONObject)par1["slot"+i];
					stack = ItemStack.FromJSON(jso);
				}
				this.SetItemStackInSlot(stack, i);
			}
		}
	}
}
