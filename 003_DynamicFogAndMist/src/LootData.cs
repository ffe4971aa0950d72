using UnityEngine;

/// <summary>
/// One loot point waiting in BuildingManager.potentialLootToSpawn.
/// </summary>
public class LootData
{
	public Vector3 pos;
	public LootType Type;

	public LootData(Vector3 par1, LootType par2)
	{
		pos = par1;
		Type = par2;
	}
}
