/*
 * Holds one inventory stack: item ID, count, damage, a GUID string identifying the stack, and
 * optional JSON data such as gun attachment slots. Damage and max damage serve as durability or
 * ammo depending on the item. Stacks round-trip through JSON under fixed keys, and max damage is
 * always re-read from the item definition.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class ItemStack
{
    public int itemID;
    public int itemDamage;
    public int itemMaxDamage;
    public String stackUUID;

    public JSONObject stackData;

    public int stackSize = 1;
    public float lifeTimeMax = 360F;

    public ItemStack(int par1, int par2)
    {
        stackUUID = System.Guid.NewGuid().ToString();
        itemID = par1;
        stackSize = par2;
        // Max damage is copied from the item definition, and LoadFromJSON copies it again after
        // loading.
        itemMaxDamage = GetItem().itemMaxDamage;
    }

    /// <summary>
    /// Used only by FromJSON, which fills every field through LoadFromJSON.
    /// </summary>
    private ItemStack()
    {
        stackUUID = System.Guid.NewGuid().ToString();
    }

    public JSONObject GetStackData()
    {
        if (stackData == null)
            stackData = new JSONObject();

        return stackData;
    }

    /// <summary>
    /// Does nothing when itemMaxDamage is 0. On reaching the max, damage is clamped and the stack
    /// emptied; for example, with max 5 and damage 4, DamageItem(1) sets damage 5 and stackSize 0.
    /// </summary>
    public void DamageItem(int par1)
    {
        if (itemMaxDamage > 0)
        {
            itemDamage += par1;

            if (itemDamage >= itemMaxDamage)
            {
                itemDamage = itemMaxDamage;
                stackSize = 0;
            }
        }
    }

    public Item GetItem()
    {
        return Item.itemsList[this.itemID];
    }

    public int GetStackLimit()
    {
        return this.GetItem().stackLimit;
    }

    public ItemStack CopyStack()
    {
        // The copy keeps the same UUID, so Equals treats it as the same stack. stackData is
        // deep-copied by reparsing its serialized text.
        ItemStack stack = new ItemStack(this.itemID, this.stackSize);
        stack.CopyStack(this);
        return stack;
    }

    public void CopyStack(ItemStack par1)
    {
        this.itemID = par1.itemID;
        this.stackSize = par1.stackSize;
        this.itemDamage = par1.itemDamage;
        this.stackUUID = par1.stackUUID;

        if (par1.stackData != null)
            this.stackData = (JSONObject)JSONObject.Parse(par1.stackData.ToString());
    }

    public bool Equals(ItemStack par1)
    {
        if (par1 == null)
            return false;

        return String.Equals(stackUUID, par1.stackUUID);
    }

    public static bool ItemStackEqual(ItemStack par1, ItemStack par2)
    {
        // Two nulls are equal, a single null is not, and different item IDs are unequal before the
        // UUIDs are compared.
        if (par1 == null && par2 == null)
            return true;
        else if (par1 == null || par2 == null)
            return false;
        else if (par1 != null && par2 != null && par1.itemID != par2.itemID)
            return false;

        return String.Equals(par1.stackUUID, par2.stackUUID);
    }

    public override string ToString()
    {
        return "ItemStack(ID= " + itemID + ", Size= " + stackSize + ")";
    }

    public void SaveToJSON(JSONObject par1)
    {
        par1.Put("stackid", stackUUID);
        par1.Put("itemid", itemID);
        par1.Put("stacksize", stackSize);
        par1.Put("damage", itemDamage);

        // stackdata is written only when present, and LoadFromJSON checks for the key.
        if (stackData != null)
            par1.Add("stackdata", this.stackData);
    }

    public void LoadFromJSON(JSONObject par1)
    {
        stackUUID = par1["stackid"];
        itemID = par1["itemid"];
        stackSize = par1["stacksize"];
        itemDamage = par1["damage"];

        if (par1.ContainsKey("stackdata"))
            stackData = (JSONObject)par1["stackdata"];

        itemMaxDamage = GetItem().itemMaxDamage;
    }

    public static ItemStack FromJSON(JSONObject par1)
    {
        ItemStack stack = new ItemStack();
        stack.LoadFromJSON(par1);

        return stack;
    }
}
