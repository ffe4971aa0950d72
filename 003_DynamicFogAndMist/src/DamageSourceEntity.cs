/// <summary>
/// Damage blamed on an Entity. The death message checks for a zombie first, then names a player by
/// USERNAME, and otherwise adds the entity's ToString() text.
/// </summary>
public class DamageSourceEntity : DamageSource
{
	public Entity entitySource;

	public DamageSourceEntity(string par1, Entity par2)
		: base(par1)
	{
		entitySource = par2;
	}

	public override string GetDeathMessage(EntityPlayer par1)
	{
		if (entitySource is EntityZombie)
		{
			return par1.USERNAME + " was eaten by a zombie.";
		}
		if (entitySource is EntityPlayer)
		{
			return par1.USERNAME + " was killed by " + (entitySource as EntityPlayer).USERNAME + ".";
		}
		return par1.USERNAME + " was killed by " + entitySource;
	}
}
