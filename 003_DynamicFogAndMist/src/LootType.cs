/// <summary>
/// Six loot categories, valued zero through five in declared order.
/// </summary>
public enum LootType
{
	RESIDENTAL,
	RESIDENTAL_RARE,
	INDUSTRIAL,
	MEDICAL,
	POLICE,
	MILITARY
}
