/*
 * Holds the player's six worn-equipment stacks behind IInventory and saves or loads them as JSON.
 * Saving writes the slot count under invSlots and one slotN object per filled slot. Loading walks
 * that count and clears every slot with no entry, so empty slots in the saved data come back
 * empty. IsWearingGhillie reads slots 0 and 1 directly.
 */
using SimpleJSON;
using UnityEngine;

public class InventoryPlayerArmor : MonoBehaviour, IInventory
{
    //all items start at index 0, and go up to n
    private ItemStack[] itemStacks = new ItemStack[6];

    public void SetItemStackInSlot(ItemStack par1, int par2)
    {
        this.itemStacks[par2] = par1;
    }


    public void DecreaseItemStackInSlot(int par1, int par2)
    {
        ItemStack stack = this.itemStacks[par1];

        if (stack != null)
        {
            stack.stackSize -= par2;

            // A stack is removed once its size reaches zero or below; for example, size 2
            // decreased by 3 leaves the slot empty.
            if (stack.stackSize <= 0)
            {
                this.itemStacks[par1] = null;
            }
        }
    }

    public ItemStack GetItemStackInSlot(int par1)
    {
        // Indexes at or beyond the six slots read as empty rather than failing.
        if (par1 < this.GetInventorySize())
        {
            return this.itemStacks[par1];
        }

        return null;
    }

    public int GetInventorySize()
    {
        return this.itemStacks.Length;
    }

    public void SaveToJSON(JSONObject par1)
    {
        par1.Put("invSlots", this.GetInventorySize());

        for (int slot = 0; slot < this.GetInventorySize(); ++slot)
        {
            var stack = this.GetItemStackInSlot(slot);

            if (stack != null)
            {
                JSONObject stackJson = new JSONObject();
                stack.SaveToJSON(stackJson);
                par1.Add("slot" + slot, stackJson);
            }
        }
    }

    public void LoadFromJSON(JSONObject par1)
    {
        if (par1 != null && par1.ContainsKey("invSlots"))
        {
            int slotCount = par1["invSlots"];

            for (int slot = 0; slot < slotCount; ++slot)
            {
                ItemStack stack = null;

                if (par1.ContainsKey("slot" + slot))
                {
                    JSONObject stackJson = (JSONObject)par1["slot" + slot];
                    stack = ItemStack.FromJSON(stackJson);
                }

                this.SetItemStackInSlot(stack, slot);
            }
        }
    }

    public bool IsWearingGhillie()
    {
        // True only when slot 0 holds the ghillie helmet and slot 1 the ghillie chest, judged by
        // item ID.
        if (itemStacks[0] != null && itemStacks[0].itemID == Item.ARMOR_GHILLIE_HELMET.itemID &&
            itemStacks[1] != null && itemStacks[1].itemID == Item.ARMOR_GHILLIE_CHEST.itemID)
        {
            return true;
        }
        return false;
    }
}
