using System;
using UnityEngine;

/// <summary>
/// One shot, traced at once along a dropping curve. Only the server's bullet has methodCollided
/// set and deals the hit; the clients' bullets are visual.
/// </summary>
public class EntityBullet : MonoBehaviour
{
	public EntityPlayer playerShooting;
	public ItemStack gunStack;
	public Vector3 originPosition;
	public Vector3 directionFired;
	public float distanceEffective;
	public float distanceMax;
	public float dropRate;
	public Action<EntityPlayer, ItemStack, CurvedRaycastHit> methodCollided;

	/// <summary>
	/// Traces in 50 segments, moves the bullet to where it stopped, then reports the hit, which is
	/// null for a miss.
	/// </summary>
	public void SendBullet()
	{
		CurvedRaycastHit hit = GameObjectUtil.RaycastCurved(originPosition, directionFired, distanceMax, 50, distanceEffective, dropRate, false);
		transform.position = hit != null ? hit.vecHit : originPosition + directionFired * distanceMax;

		if (methodCollided != null)
		{
			methodCollided(playerShooting, gunStack, hit);
		}
	}

	/// <summary>
	/// Zombies within 50 units of the shot that have no target go after the shooter.
	/// </summary>
	public void NotifyZombies()
	{
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag("EntityZombie"))
		{
			EntityZombie zombie = obj.GetComponent<EntityZombie>();
			if (zombie != null && !zombie.HasTarget() && Vector3.Distance(originPosition, obj.transform.position) <= 50f)
			{
				zombie.SetTarget(playerShooting.gameObject);
				zombie.CreatePathToTarget();
			}
		}
	}
}
