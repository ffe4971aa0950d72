/*
 * Wearable armor item whose protection falls in proportion to the wear recorded on its stack.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class ItemArmor : Item
{
    public int armorType;
    public float protection;
    public int durability;

    public ItemArmor(int par1, int par2, float par3, int par4) : base(par1)
    {
        armorType = par2;
        protection = par3;
        durability = par4;
        setStackLimit(1);
        itemMaxDamage = durability;
    }

    /// <summary>
    /// Scales protection by the stack's remaining durability. With protection 12, itemMaxDamage 280
    /// and itemDamage 70, diff is 210, percent is 75, and the result is 9.
    /// </summary>
    public virtual float GetProtection (ItemStack par1)
    {
        if (par1.itemDamage > 0) {
		    int diff = par1.itemMaxDamage - par1.itemDamage;
		    float percent = ((diff * 100F) / par1.itemMaxDamage);
		    return (percent * protection) / 100F;
	    }
        return protection;
    }

    public override void GetDescription(ItemStack par1, List<string> par2)
    {
        par2.Add("Type: " + GetArmorType());
        par2.Add("Protection: " + protection);
        par2.Add("Durability: " + durability);
    }

    /// <summary>
    /// Any armorType other than 0, 1 or 2 reads as Boots.
    /// </summary>
    public string GetArmorType()
    {
        if (armorType == 0) {
            return "Head";
        } else if (armorType == 1) {
            return "Chestplate";
        } else if (armorType == 2) {
            return "Hands";
        } else {
            return "Boots";
        }
    }
}
