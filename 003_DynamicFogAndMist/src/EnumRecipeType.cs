/// <summary>
/// Crafting categories in the order ContainerCrafting maps category clicks 0-6; ALL is the default.
/// </summary>
public enum EnumRecipeType
{
	ALL,
	FOOD,
	ARMOR,
	WEAPON,
	GUN,
	MEDICAL,
	MATERIAL
}
