/*
 * Defines a consumable item whose effects are configured by chained setters and applied in two
 * steps. OnRightClicked only checks whether any effect would help the player. If one would, it
 * picks a drink, food or bandage sound and animation and starts a timed consume with
 * StartConsumingItem. OnItemConsumed takes one from the stack, applies each configured restore,
 * cure and adrenaline amount, and gives back or drops any return item. GetDescription builds
 * tooltip lines from the same fields, so a new effect field has to be handled in all three
 * methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemConsumable : Item
{
    public int restoreWater;
    public int restoreHunger;
    public int restoreHealth;
    public bool healBleeding;
    public bool healBrokenLeg;
    public bool healInfection;
    public int induceAdrenaline;
    public bool returnItemDropped;
    public bool causesInfection;
    /// <summary>
    /// The value -1 means the item has no return item. OnItemConsumed checks for it before creating
    /// a new stack.
    /// </summary>
    public int returnItemID = -1;

    public ItemConsumable(int par1) : base(par1)
    { }

    /// <summary>
    /// Each setter returns this, so an item definition can chain several effects in one expression.
    /// </summary>
    public ItemConsumable setWater(int par1)
    {
        restoreWater = par1;
        return this;
    }

    public ItemConsumable setHunger(int par1)
    {
        restoreHunger = par1;
        return this;
    }

    public ItemConsumable setHealth(int par1)
    {
        restoreHealth = par1;
        return this;
    }

    public ItemConsumable setStopsBleeding()
    {
        healBleeding = true;
        return this;
    }

    public ItemConsumable setStopsBrokenLeg()
    {
        healBrokenLeg = true;
        return this;
    }

    public ItemConsumable setStopsInfection()
    {
        healInfection = true;
        return this;
    }

    public ItemConsumable setCausesInfection()
    {
        causesInfection = true;
        return this;
    }

    public ItemConsumable setInduceAdrenaline(int par1)
    {
        induceAdrenaline = par1;
        return this;
    }

    public ItemConsumable setReturnItem(int par1)
    {
        returnItemID = par1;
        return this;
    }

    /// <summary>
    /// Sets the return item and also marks it to be dropped rather than added to the inventory.
    /// </summary>
    public ItemConsumable setReturnItemDrop(int par1)
    {
        returnItemDropped = true;
        returnItemID = par1;
        return this;
    }

    public override void OnRightClicked(ItemStack par1, EntityPlayer par2)
    {
        // flag turns true only if at least one effect would change the player's state. i selects
        // the feedback: 0 is drink, 1 is food, and anything else is bandage.
        bool flag = false;
        int i = 0;

        if (restoreHealth > 0)
        {
            if (par2.health < 100)
                flag = true;
            i = 2;
        }

        if (healBleeding)
        {
            if (par2.isBleeding)
                flag = true;
            i = 2;
        }

        if (healBrokenLeg)
        {
            if (par2.hasBrokenLeg)
                flag = true;
            i = 2;
        }

        if (healInfection)
        {
            if (par2.isInfected)
                flag = true;
            i = 2;
        }

        // Adrenaline always counts as useful, whatever the player's current adrenaline.
        if (induceAdrenaline > 0)
        {
            flag = true;
            i = 2;
        }

        // Water and hunger are checked after the healing effects and overwrite i, so they decide
        // the feedback. For example, an item with health 10 and water 20 ends with i = 0 and plays
        // the drink sound. If it restores both water and hunger, the food feedback wins.
        if (restoreWater > 0)
        {
            if (par2.GetWaterLevels().GetWaterLevel() < 100)
                flag = true;
            i = 0;
        }

        if (restoreHunger > 0)
        {
            if (par2.GetFoodLevels().GetFoodLevel() < 100)
                flag = true;
            i = 1;
        }

        // Painkillers are forced to the food feedback whatever the earlier checks chose.
        if (itemID == Item.PAINKILLERS.itemID)
            i = 1;

        // The isConsuming check stops a second click from starting another consume while one is
        // already running.
        if (flag && !par2.isConsuming)
        {
            // The integer overload of Random.Range excludes its upper bound, so this picks
            // consume_food1 through consume_food4. Only the food branch uses it.
            int i1 = UnityEngine.Random.Range(1, 5);

            if (i == 0)
            {
                AudioManager.GetAudioManager().PlaySound("Consume/consume_drink1", par2.transform.position, 1F, 1F);
                par2.PlayAnimationOnClient("Player FP Holding Item Drink", 2);
            }
            else if (i == 1)
            {
                AudioManager.GetAudioManager().PlaySound("Consume/consume_food" + i1, par2.transform.position, 1F, 1F);
                par2.PlayAnimationOnClient("Player FP Holding Item Eat", 2);
            }
            else
            {
                AudioManager.GetAudioManager().PlaySound("Consume/bandage", par2.transform.position, 1F, 1F);
                par2.PlayAnimationOnClient("Player FP Holding Item Bandage", 2);
            }

            par2.StartConsumingItem(par1, .85f);
        }
    }

    public override void OnItemConsumed(ItemStack par1, EntityPlayer par2)
    {
        // One unit is removed first. Every restore amount is then passed on even when it is zero,
        // so unset effects add nothing.
        par1.stackSize--;
        par2.GetFoodLevels().IncreaseHunger(restoreHunger);
        par2.GetWaterLevels().IncreaseWater(restoreWater);
        par2.IncreaseHealth(restoreHealth);

        // Cure flags clear the condition without checking whether the player had it.
        if (healBleeding)
            par2.isBleeding = false;

        if (healBrokenLeg)
            par2.hasBrokenLeg = false;

        if (healInfection)
            par2.isInfected = false;

        if (causesInfection)
        {
            // Range(0, 3) returns 0, 1 or 2, so infection is set on 1 or 2, a two-in-three chance.
            if (UnityEngine.Random.Range(0, 3) != 0)
                par2.isInfected = true;
        }

        // Adrenaline adds to what remains and is clamped, for example 80 + 20 = 100 becomes 90.
        // This matches the "Max 90s" in the tooltip.
        par2.tickAdrenaline = par2.tickAdrenaline + induceAdrenaline;
        if (par2.tickAdrenaline > 90f)
            par2.tickAdrenaline = 90f;

        // Exactly one of the return item is produced per use, dropped or added depending on
        // returnItemDropped.
        if (returnItemID != -1)
        {
            if (returnItemDropped)
                par2.inventory.DropItemStack(new ItemStack(returnItemID, 1));
            else
                par2.inventory.AddItemStack(new ItemStack(returnItemID, 1));
        }
    }

    public override void GetDescription(ItemStack par1, List<string> par2)
    {
        // This line is always first; the effect lines follow in a fixed order and only for effects
        // that are set.
        par2.Add("Right Click to Consume.");

        if (healBleeding)
            par2.Add("Stops Bleeding");

        if (healBrokenLeg)
            par2.Add("Heals Broken Leg");

        if (healInfection)
            par2.Add("Cures RBI Infection");

        if (causesInfection)
            par2.Add("Chance of Infection");

        if (induceAdrenaline > 0)
        {
            par2.Add("Induces Adrenaline for " + induceAdrenaline + "s (Max 90s)");
            par2.Add("Movement Speed Increased 10%");
        }

        if (restoreHealth > 0)
            par2.Add("Health: " + restoreHealth);

        if (restoreWater > 0)
            par2.Add("Water: " + restoreWater);

        if (restoreHunger > 0)
            par2.Add("Hunger: " + restoreHunger);
    }
}
