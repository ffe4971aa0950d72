/// <summary>
/// Anything that can be hurt: zombies and players.
/// </summary>
public interface IEntity
{
	bool AttackEntityFrom(DamageSource par1, int par2);
}
