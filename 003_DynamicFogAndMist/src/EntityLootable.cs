using UnityEngine;

/// <summary>
/// A building whose loot points are refilled by BuildingManager. Each point is queued with the
/// loot type's spawn chance, e.g. 65 in 100 for RESIDENTAL.
/// </summary>
public class EntityLootable : MonoBehaviour
{
	public LootType lootType;
	public Transform[] lootPoints = new Transform[0];

	public void RefreshLootWithChecks(BuildingManager par1)
	{
		foreach (Transform point in lootPoints)
		{
			if (Random.Range(0, 100) < LootManager.Instance().GetLootSpawnChance(lootType))
			{
				par1.potentialLootToSpawn.Enqueue(new LootData(point.position, lootType));
			}
		}
	}
}
