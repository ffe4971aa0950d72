/*
 * Builds the owner's inventory screen from the player, armor and gun-crafting inventories,
 * numbering slots one after another, then adds slots for a backpack worn in armor slot 4. Backpack
 * slots sit at the end of the list and are removed and rebuilt whenever that armor slot changes.
 * On the server, the backpack's inventory is saved back into its item stack when it is taken off
 * or the screen closes.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ContainerInventory : Container
{
    public InventoryPlayer playerInventory;
    public InventoryPlayerArmor playerInventoryArmor;
    public InventoryPlayerGunCrafting playerInventoryGunCrafting;
    public ContainerCrafting crafting;

    /// <summary>
    /// Next free containerID; backpack slots are numbered from here, and it goes down by one for
    /// each backpack slot removed.
    /// </summary>
    [HideInInspector]
    int lastContIndex;

    InventoryBackpack tempBackpackInventory;

    /// <summary>
    /// IDs run on across the inventories: with 10 player slots, armor slots get IDs 10 onward, then
    /// gun-crafting slots follow.
    /// </summary>
    public override void InitSlots()
    {
        slots.Clear();

        int index = 0;
        for (int i = 0; i < playerInventory.GetInventorySize(); i++)
        {
            AddSlot(new ContainerSlot(index, playerInventory, i));
            index++;
        }
        for (int i = 0; i < playerInventoryArmor.GetInventorySize(); i++)
        {
            AddSlot(new ContainerSlotArmor(index, playerInventoryArmor, i, i));
            index++;
        }
        for (int i = 0; i < playerInventoryGunCrafting.GetInventorySize(); i++)
        {
            AddSlot(new ContainerSlotGunCrafting(index, playerInventoryGunCrafting, i));
            index++;
        }

        lastContIndex = index;
    }

    /// <summary>
    /// Rebuilds the backpack slots from whatever armor slot 4 holds now, reusing the IDs after the
    /// fixed slots.
    /// </summary>
    void InitBackpackSlots()
    {
        // Walks backwards so RemoveAt does not shift entries that are still to be checked.
        for (int i = slots.Count - 1; i >= 0; i--)
        {
            if (slots[i] != null)
            {
                ContainerSlot slot = slots[i];
                if (slot.theInventory is InventoryBackpack)
                {
                    slots.RemoveAt(i);
                    lastContIndex--;
                }
            }
        }

        ItemStack itemStack = playerInventoryArmor.GetItemStackInSlot(4);

        if (itemStack != null && itemStack.GetItem() is ItemBackpack)
        {
            tempBackpackInventory = ItemBackpack.GetInventory(itemStack);

            // Each backpack slot is mapped to index i of the backpack's own inventory object kept
            // in tempBackpackInventory.
            for (int i = 0; i < tempBackpackInventory.GetInventorySize(); i++)
            {
                AddSlot(new ContainerSlotBackpack(lastContIndex, tempBackpackInventory, i));

                lastContIndex++;
            }
        }
    }

    bool firstload = true;
    /// <summary>
    /// The first call only builds the backpack slots; syncing with the base pass starts on the next
    /// call.
    /// </summary>
    public override void LowUpdate()
    {
        if (firstload)
        {
            InitBackpackSlots();
            firstload = false;
        }
        else
        {
            base.LowUpdate();
        }
    }

    bool firstBackpackStart = false;
    /// <summary>
    /// On the client, the first time armor slot 4 receives a new stack, backpack slots are built
    /// and the server is asked to resend their contents; later changes do not trigger this.
    /// </summary>
    public override void OnSlotUpdatedWithNewItemStack(ContainerSlot par1)
    {
        if (!firstBackpackStart)
        {
            if (par1.theInventory is InventoryPlayerArmor && par1.inventoryIndex == 4)
            {
                InitBackpackSlots();
                CmdRequestBackpackContent();

                firstBackpackStart = true;
            }
        }
    }

    [Command]
    void CmdRequestBackpackContent()
    {
        // Only a dedicated server rebuilds its backpack slots and sets isForcedDirty on each of
        // them.
        if(isServer && !isClient)
        {
            InitBackpackSlots();

            for (int i = 0; i < slots.Count; i++)
            {
                if(slots[i].theInventory is InventoryBackpack)
                {
                    slots[i].isForcedDirty = true;
                }
            }
        }
    }

    /// <summary>
    /// Hooks for stacks taken out of a slot: index 0 of gun crafting is treated as crafted output
    /// and passed to OnGunCrafted.
    /// </summary>
    public override void OnItemStackRemovedFromSlot(IInventory par1, ItemStack par2, ContainerSlot par3)
    {
        if(par1 is InventoryPlayerGunCrafting && par3.inventoryIndex == 0)
        {
            ((InventoryPlayerGunCrafting)par1).OnGunCrafted(par2);
        }
        if(par1 is InventoryPlayerArmor && par3.inventoryIndex == 4)
        {
            if (isServer)
            {
                // Only the server writes the backpack's contents into the removed stack, so the
                // items go with it.
                ItemBackpack.SaveInventory(par2, tempBackpackInventory);
            }

            InitBackpackSlots();
        }
    }

    public override void OnItemStackAddedToSlot(IInventory par1, ItemStack par2, ContainerSlot par3)
    {
        if (par1 is InventoryPlayerArmor && par3.inventoryIndex == 4)
        {
            InitBackpackSlots();
        }

        // Placing any backpack item sets isForcedDirty on the slot, whichever slot it is.
        if (par2.GetItem() is ItemBackpack)
        {
            par3.isForcedDirty = true;
        }
    }

    /// <summary>
    /// Items left in the gun-crafting grid are dropped into the world and cleared when the screen
    /// closes, and a worn backpack's contents are saved on the server.
    /// </summary>
    public override void OnContainerClosed()
    {
        for(int i = 0; i < playerInventoryGunCrafting.GetInventorySize(); i++)
        {
            ItemStack itemStack = playerInventoryGunCrafting.GetItemStackInSlot(i);
            if(itemStack != null)
            {
                DropItemStack(itemStack);
                playerInventoryGunCrafting.SetItemStackInSlot(null, i);
            }
        }

        if (isServer && playerInventoryArmor.GetItemStackInSlot(4) != null)
        {
            ItemBackpack.SaveInventory(playerInventoryArmor.GetItemStackInSlot(4), tempBackpackInventory);
        }
    }
}
