/*
 * Melee weapon that uses the stack's damage value as durability. Only when AttackEntityFrom
 * reports a hit does it spend one point, play a delayed flesh sound for players and zombies, and
 * play a break sound once damage reaches the maximum. The wood and stone flags only appear in the
 * tooltip here.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ItemMeleeWeapon : Item
{
    public int damageDealt;
    public int durability;

    public bool collectWood;
    public bool collectStone;

    public ItemMeleeWeapon(int par1, int par2, int par3) : base(par1)
    {
        damageDealt = par2;
        durability = par3;
        setStackLimit(1);

        // Max damage equals durability, so DamageItem sets stackSize to 0 on the last hit.
        itemMaxDamage = par3;
    }

    public ItemMeleeWeapon setCollectWood()
    {
        collectWood = true;

        return this;
    }

    public ItemMeleeWeapon setCollectStone()
    {
        collectStone = true;

        return this;
    }

    public override bool OnLeftClickedEntity(ItemStack par1, EntityPlayer par2, IEntity par3, Vector3 par4)
    {
        if (par3.AttackEntityFrom(new DamageSourceMelee("melee", par2, par1, par4), damageDealt))
        {
            par1.DamageItem(1);

            if (par3 is EntityPlayer || par3 is EntityZombie)
                AudioManager.GetAudioManager().PlaySoundAfterDelay("Impacts/flesh" + UnityEngine.Random.Range(1, 4), par4, 1F, 1F, .1f);

            // This compares after DamageItem, which clamps damage to the max.
            if (par1.itemDamage == par1.itemMaxDamage)
                AudioManager.GetAudioManager().PlaySound("Consume/break1", par2.transform.position, 1F, 1F);
        }

        return false;
    }

    public override int GetDamageDealt()
    {
        return damageDealt;
    }

    public override void GetDescription(ItemStack par1, List<string> par2)
    {
        if (this.collectWood)
            par2.Add("Used to Harvest Wood");

        if (this.collectStone)
            par2.Add("Used to Harvest Stone");

        par2.Add("Damage: " + damageDealt);
        par2.Add("Durability: " + durability);
    }
}
