/*
 * Ties a position in a container view to an index in an IInventory and forwards puts and decreases
 * to that inventory. PutStack records the stack together with its size and damage at that moment.
 * CheckContent later compares a fresh stack against that record, so a false result tells the
 * caller the slot no longer matches. IsStackAllowed accepts everything here and is narrowed by
 * subclasses.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class ContainerSlot
{
    //the index of this slot in the container
    public int containerID;

    //index of this slot in the inventory
    public int inventoryIndex;

    //the inventory in which this slot is attached to
    public IInventory theInventory;

    public ItemStack content;

    int lastStackSize;

    int lastStackDamage;

    /// <summary>
    /// Set to make the next CheckContent return false once; that call clears it again.
    /// </summary>
    public bool isForcedDirty;

    public ContainerSlot(int par1, IInventory par2, int par3)
    {
        this.containerID = par1;
        this.theInventory = par2;
        this.inventoryIndex = par3;
    }

    public bool CheckContent(ItemStack par1)
    {
        if (isForcedDirty)
        {
            isForcedDirty = false;
            return false;
        }

        if (par1 == null && this.content == null)
        {
            return true;
        }
        else if (par1 == null || this.content == null)
        {
            return false;
        }
        if (par1 != null && this.content != null && ItemStack.ItemStackEqual(par1, this.content))
        {
            // Example: a stack put with size 5 and now reported with size 3 fails here, even when
            // ItemStack.ItemStackEqual accepts the pair.
            if (par1.stackSize != this.lastStackSize)
            {
                return false;
            }
            if (par1.itemDamage != this.lastStackDamage)
            {
                return false;
            }
            // Stack data is compared only by presence and entry count, not by its values.
            if ((par1.stackData == null && this.content.stackData != null) || (par1.stackData != null && this.content.stackData == null))
            {
                return false;
            }
            if (par1.stackData != null && this.content.stackData != null && par1.stackData.Count != this.content.stackData.Count)
            {
                return false;
            }
        }
        return ItemStack.ItemStackEqual(par1, this.content);
    }

    public virtual void DecreaseStack(int par1)
    {
        this.theInventory.DecreaseItemStackInSlot(this.inventoryIndex, par1);
    }

    public virtual void PutStack(ItemStack par1)
    {
        if (this.content != null)
        {
            this.content = null;
        }
        this.theInventory.SetItemStackInSlot(par1, this.inventoryIndex);
        this.content = par1;
        if (this.content != null)
        {
            this.lastStackSize = this.content.stackSize;
            this.lastStackDamage = this.content.itemDamage;
        }
    }

    public virtual bool IsStackAllowed(ItemStack par1)
    {
        return true;
    }
}
