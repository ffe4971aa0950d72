/*
 * Melee damage from an entity, keeping the hit position and the ItemStack. Zombies give the same
 * message as in DamageSourceEntity, but players and other entities get "was beaten by".
 */
using UnityEngine;

public class DamageSourceMelee : DamageSourceEntity
{
	public Vector3 hitPoint;

	public ItemStack stack;

	public DamageSourceMelee(string par1, Entity par2, ItemStack par3, Vector3 par4)
		: base(par1, par2)
	{
		hitPoint = par4;
		stack = par3;
	}

	public override string GetDeathMessage(EntityPlayer par1)
	{
		if (entitySource is EntityZombie)
		{
			return par1.USERNAME + " was eaten by a zombie.";
		}
		if (entitySource is EntityPlayer)
		{
			return par1.USERNAME + " was beaten by " + (entitySource as EntityPlayer).USERNAME + ".";
		}
		return par1.USERNAME + " was beaten by " + entitySource;
	}
}
