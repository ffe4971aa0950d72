/*
 * Holds the four stacks of the gun crafting view: a gun at slot 0 and its attachments in slots 1
 * to 3. Putting a gun in any slot strips its attachments into separate single-item stacks.
 * OnGunCrafted writes whatever sits in slots 1 to 3 back onto a gun and empties those slots. The
 * two methods use the same position-to-slot mapping in opposite directions, and JSON saving and
 * loading work as slotN entries under an invSlots count.
 */
using SimpleJSON;
using UnityEngine;

public class InventoryPlayerGunCrafting : MonoBehaviour, IInventory
{
    private ItemStack[] itemStacks = new ItemStack[4];

    public void SetItemStackInSlot(ItemStack par1, int par2)
    {
        this.itemStacks[par2] = par1;
        // The gun's attachments move out: position 1 goes to slot 2, position 2 to slot 3 and
        // position 3 to slot 1, each as a new stack of size 1. Slots for positions the gun lacks
        // keep what they held.
        if (par1 != null && par1.GetItem() is ItemGun)
        {
            if (ItemGun.GetAttachment(par1, 1) != null)
            {
                this.SetItemStackInSlot(new ItemStack(ItemGun.GetAttachment(par1, 1).itemID, 1), 2);
            }
            if (ItemGun.GetAttachment(par1, 2) != null)
            {
                this.SetItemStackInSlot(new ItemStack(ItemGun.GetAttachment(par1, 2).itemID, 1), 3);
            }
            if (ItemGun.GetAttachment(par1, 3) != null)
            {
                this.SetItemStackInSlot(new ItemStack(ItemGun.GetAttachment(par1, 3).itemID, 1), 1);
            }
            // Attachments are removed from the gun stack only after they are copied, so the gun in
            // slot 0 now carries none.
            ItemGun.RemoveAttachment(par1, 1);
            ItemGun.RemoveAttachment(par1, 2);
            ItemGun.RemoveAttachment(par1, 3);
        }
    }

	public void OnGunCrafted(ItemStack par1)
	{
        // Slot 1 goes back to position 3, slot 2 to position 1 and slot 3 to position 2; slot 0 is
        // not touched.
        for (int i = 1; i < 4; i++)
        {
            ItemStack attach = itemStacks[i];
            if (attach != null)
            {
                if (i == 1)
                {
                    ItemGun.SetAttachment(par1, 3, attach.itemID);
                }
                if (i == 2)
                {
                    ItemGun.SetAttachment(par1, 1, attach.itemID);
                }
                if (i == 3)
                {
                    ItemGun.SetAttachment(par1, 2, attach.itemID);
                }
            }
            // Each of slots 1 to 3 is emptied whether or not it held an attachment.
            itemStacks[i] = null;
        }
	}

    public void DecreaseItemStackInSlot(int par1, int par2)
    {
        ItemStack stack = this.itemStacks[par1];

        if (stack != null)
        {
            stack.stackSize -= par2;

            if (stack.stackSize <= 0)
            {
                this.itemStacks[par1] = null;
            }
        }
    }

    public ItemStack GetItemStackInSlot(int par1)
    {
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

                // Loading goes through SetItemStackInSlot, so a saved gun in slot 0 first spreads
                // its own attachments. The loop then overwrites slots 1 to 3 with their saved
                // entries, or with null where none were saved.
                this.SetItemStackInSlot(stack, slot);
            }
        }
    }
}
