using UnityEngine;

/// <summary>
/// A door of an EntityHouse. A right click toggles it on the server, which tells the clients
/// through BuildingManager.
/// </summary>
public class EntityDoor : MonoBehaviour, IPlayerInteractable
{
	public int doorID;
	public bool isOpen;

	/// <summary>
	/// An open door is turned 90 degrees about its hinge.
	/// </summary>
	public void SetState(bool par1)
	{
		isOpen = par1;
		transform.localRotation = Quaternion.Euler(0, par1 ? 90 : 0, 0);
	}

	public void OnPlayerLeftClick(GameObject par1, ItemStack par2, int par3, Vector3 par4)
	{
	}

	public void OnPlayerRightClick(GameObject par1, ItemStack par2)
	{
		SetState(!isOpen);
		BuildingManager.singleton.UpdateDoorState(GetComponentInParent<EntityHouse>().houseID, doorID, isOpen);
	}
}
