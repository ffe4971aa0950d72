using UnityEngine;

/// <summary>
/// A building with doors, known to BuildingManager by houseID.
/// </summary>
public class EntityHouse : MonoBehaviour
{
	public int houseID;
	public EntityDoor[] doors = new EntityDoor[0];

	/// <summary>
	/// Returns null when no door has that ID.
	/// </summary>
	public EntityDoor GetDoorFromID(int par1)
	{
		foreach (EntityDoor door in doors)
		{
			if (door.doorID == par1)
			{
				return door;
			}
		}
		return null;
	}
}
