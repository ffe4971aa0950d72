/*
 * Damage from a shot fired by an entity, keeping the hit position and the ItemStack used, with a
 * "was shot by" death message.
 */
using UnityEngine;

public class DamageSourceBullet : DamageSourceEntity
{
	public Vector3 hitPoint;

	public ItemStack stack;

	public DamageSourceBullet(string par1, Entity par2, ItemStack par3, Vector3 par4)
		: base(par1, par2)
	{
		hitPoint = par4;
		stack = par3;
	}

	public override string GetDeathMessage(EntityPlayer par1)
	{
		if (entitySource is EntityPlayer)
		{
			return par1.USERNAME + " was shot by " + (entitySource as EntityPlayer).USERNAME + ".";
		}
		// Other sources are added using their ToString() text, with no period at the end, unlike
		// the player case.
		return par1.USERNAME + " was shot by " + entitySource;
	}
}
