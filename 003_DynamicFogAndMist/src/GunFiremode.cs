/// <summary>
/// AUTOMATIC is another name for FULL_AUTOMATIC, the value ItemGun fires on while Fire1 is held.
/// </summary>
public enum GunFiremode
{
	SEMI_AUTOMATIC,
	FULL_AUTOMATIC,
	AUTOMATIC = FULL_AUTOMATIC
}
