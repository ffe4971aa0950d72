/*
 * Static helpers for game objects in a networked Unity scene: recursive layer assignment,
 * server-side item spawning with random scatter, choosing impact effects, a segmented raycast that
 * bends downward past a set distance, tag-based player and zombie lookups, and finding ground by
 * raycasting down. GetNextRandomPositionAround relies on GetGroundLevelPosition, and both use
 * Vector3.zero to mean nothing was found. GetLocalPlayer caches its result in a static field
 * shared by every caller.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class GameObjectUtil
{
	/// <summary>
	/// Inactive objects are skipped both at entry and in the loop, so an inactive child and its
	/// whole subtree keep their old layer.
	/// </summary>
	public static void SetLayerRecursively(GameObject par1, int par2)
	{
		if (par1 == null || !par1.activeSelf)
		{
			return;
		}
		par1.layer = par2;
		foreach (Transform transform in par1.transform)
		{
			if (!(transform == null))
			{
				if (!(transform.gameObject == null))
				{
					if (!transform.gameObject.activeSelf)
					{
						continue;
					}
					SetLayerRecursively(transform.gameObject, par2);
				}
			}
		}
	}

	/// <summary>
	/// Skips only the player whose netId matches par1. Every Player-tagged object is expected to
	/// carry both a NetworkIdentity and an EntityPlayer component.
	/// </summary>
	public static void SendRequiredPlayersSlotsTo(NetworkIdentity par1)
	{
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject gameObject in players)
		{
			if (gameObject.GetComponent<NetworkIdentity>().netId != par1.netId)
			{
				EntityPlayer entityPlayer = gameObject.GetComponent<EntityPlayer>();
				entityPlayer.containerInventory.SendRequiredSlotsToClientConnection(par1.connectionToClient);
			}
		}
	}

	/// <summary>
	/// Does nothing unless a server is running, so client calls have no effect. The spawned entity
	/// gets the result of CopyStack rather than par1 itself.
	/// </summary>
	public static void SpawnItemStack(ItemStack par1, Vector3 par2, bool par3)
	{
		if (NetworkServer.active)
		{
			EntityItem entityItem = EntityItem.CreateEntityItem(par1.CopyStack(), par2);
			float spread = 0.25f;
			// Adds up to 0.25 units of horizontal scatter on x and z while keeping the height.
			entityItem.transform.position += new Vector3(UnityEngine.Random.Range(-spread, spread), 0f, UnityEngine.Random.Range(-spread, spread));
			if (par3)
			{
				// onUnitSphere can point downward too, so the toss speed is 8 in any direction.
				Vector3 randomDirection = UnityEngine.Random.onUnitSphere;
				entityItem.GetComponent<Rigidbody>().velocity = randomDirection * 8f;
			}
			NetworkServer.Spawn(entityItem.gameObject);
		}
	}

	/// <summary>
	/// An ImpactMaterial on the object or a parent decides the effect. Otherwise the particle name
	/// comes from the mesh material name, with stone as the default.
	/// </summary>
	public static void PerformImpactOnObject(GameObject par1, Vector3 par2, Vector3 par3, ItemStack par4)
	{
		ImpactMaterial impactMaterial = par1.GetComponent<ImpactMaterial>();
		if (impactMaterial == null)
		{
			impactMaterial = par1.GetComponentInParent<ImpactMaterial>();
		}
		if (impactMaterial != null)
		{
			// Water splashes point straight up whatever the surface normal passed in.
			if (impactMaterial.gameObject.layer == LayerMask.NameToLayer("Water"))
			{
				impactMaterial.PlayEffect(par2, Vector3.up);
			}
			else
			{
				impactMaterial.PlayEffect(par2, par3);
			}
		}
		else
		{
			string effectName = "Impact Stone";
			MeshRenderer meshRenderer = par1.GetComponent<MeshRenderer>();
			if (meshRenderer == null)
			{
				meshRenderer = par1.GetComponentInParent<MeshRenderer>();
			}
			if (meshRenderer != null)
			{
				if (meshRenderer.material.name.Contains("Block_Grass"))
				{
					effectName = "Impact Grass";
				}
				else if (meshRenderer.material.name.Contains("Block_Sand"))
				{
					effectName = "Impact Sand";
				}
			}
			// Guns add a bullethole effect on top of the surface effect.
			if (par4 != null && par4.GetItem() is ItemGun)
			{
				ParticleEffectManager.Instance().PlayParticleEffect("Impact Bullethole", par2, par3);
			}
			ParticleEffectManager.Instance().PlayParticleEffect(effectName, par2, par3);
			// The integer Random.Range excludes its maximum, so the clip is dirt1 through dirt4.
			AudioManager.GetAudioManager().PlaySound("Impacts/dirt" + UnityEngine.Random.Range(1, 5), par2, 1f, 1f);
		}
	}

	/// <summary>
	/// Walks the path as straight segments, each being direction times maxDistance/segments minus
	/// the accumulated vertical drop. Returns null when no segment hits anything.
	/// </summary>
	public static CurvedRaycastHit RaycastCurved(Vector3 origin, Vector3 direction, float maxDistance, int segments, float dropOffDistance, float dropOffRate, bool trace)
	{
		float drop = 0f;
		Vector3 segmentStart = origin;
		float segmentLength = maxDistance / segments;
		float travelled = 0f;
		float dropSteps = 0f;
		float traceDuration = 15f;
		if (trace)
		{
			Debug.DrawRay(segmentStart, direction * maxDistance, Color.blue, traceDuration);
		}
		for (int i = 0; i < segments; i++)
		{
			Vector3 segment = direction * segmentLength - new Vector3(0f, drop, 0f);
			RaycastHit raycastHit;
			if (Physics.Raycast(segmentStart, segment, out raycastHit, segmentLength))
			{
				travelled += Vector3.Distance(segmentStart, raycastHit.point);
				if (trace)
				{
					Debug.DrawLine(segmentStart, raycastHit.point, Color.red, traceDuration);
				}
				return new CurvedRaycastHit(origin, raycastHit.point, raycastHit.transform, travelled, segment);
			}
			if (trace)
			{
				Debug.DrawRay(segmentStart, segment, Color.red, traceDuration);
			}
			segmentStart += segment;
			travelled += segmentLength;
			// Drop grows by a rising step once dropOffDistance is passed. With dropOffRate 0.1, it
			// becomes 0.1, then 0.3, then 0.6.
			if (travelled >= dropOffDistance)
			{
				dropSteps += 1f;
				drop = dropOffRate * dropSteps + drop;
			}
		}
		return null;
	}

	/// <summary>
	/// A null result is not cached, so later calls search again until a local player exists.
	/// </summary>
	public static GameObject GetLocalPlayer()
	{
		if (theLocalPlayer != null)
		{
			return theLocalPlayer;
		}
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject gameObject in players)
		{
			if (gameObject.GetComponent<NetworkIdentity>().isLocalPlayer)
			{
				theLocalPlayer = gameObject;
				return gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first match in FindGameObjectsWithTag order, not the nearest. The radius is
	/// inclusive.
	/// </summary>
	public static GameObject GetFirstPlayerInRadius(Vector3 par1, float par2)
	{
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		if (players.Length > 0)
		{
			for (int i = 0; i < players.Length; i++)
			{
				if (Vector3.Distance(par1, players[i].transform.position) <= par2)
				{
					return players[i];
				}
			}
		}
		return null;
	}

	public static GameObject GetFirstZombieInRadius(Vector3 par1, float par2)
	{
		GameObject[] zombies = GameObject.FindGameObjectsWithTag("EntityZombie");
		if (zombies.Length > 0)
		{
			for (int i = 0; i < zombies.Length; i++)
			{
				if (Vector3.Distance(par1, zombies[i].transform.position) <= par2)
				{
					return zombies[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Makes up to 15 tries. Each axis offset has a magnitude from par2 to par3 inclusive and a
	/// random sign; for example, par2 5 and par3 10 give x in -10..-5 or 5..10. The probe starts 75
	/// units above.
	/// </summary>
	public static Vector3 GetNextRandomPositionAround(Vector3 par1, int par2, int par3)
	{
		for (int i = 15; i > 0; i--)
		{
			int offsetX = UnityEngine.Random.Range(par2, par3 + 1) * ((UnityEngine.Random.Range(0, 2) != 0) ? 1 : (-1));
			int offsetZ = UnityEngine.Random.Range(par2, par3 + 1) * ((UnityEngine.Random.Range(0, 2) != 0) ? 1 : (-1));
			Vector3 probePosition = par1 + new Vector3(offsetX, 75f, offsetZ);
			Vector3 groundLevelPosition = GetGroundLevelPosition(probePosition);
			if (groundLevelPosition != Vector3.zero)
			{
				return groundLevelPosition;
			}
		}
		return Vector3.zero;
	}

	public static Vector3 GetGroundLevelPosition(Vector3 par1)
	{
		RaycastHit raycastHit;
		// A hit counts only within 150 units, on the "Enviorment Chunk" layer, on an object whose
		// name contains "Chunk", and at y of at least 3. The result is raised by 0.1.
		if (Physics.Raycast(par1, Vector3.down, out raycastHit, 150f) && raycastHit.transform.gameObject.layer == LayerMask.NameToLayer("Enviorment Chunk") && raycastHit.transform.name.Contains("Chunk") && raycastHit.point.y >= 3f)
		{
			return raycastHit.point + new Vector3(0f, 0.1f, 0f);
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Measures squared distance on x and z only; for example, (0,5,0) to (3,0,4) gives 25.
	/// </summary>
	public static float GetDistanceSq(Vector3 par1, Vector3 par2)
	{
		float dx = (par2.x - par1.x) * (par2.x - par1.x);
		float dz = (par2.z - par1.z) * (par2.z - par1.z);
		return dx + dz;
	}

	/// <summary>
	/// Returns twice the distance to a hit within 300 units, or -1 on a miss; a hit 10 away returns
	/// 20.
	/// </summary>
	public static float GetRangeFinderDistance(Vector3 par1, Vector3 par2)
	{
		RaycastHit raycastHit;
		if (Physics.Raycast(par1, par2, out raycastHit, 300f))
		{
			return (Vector3.Distance(par1, raycastHit.point) * 2f);
		}
		return -1f;
	}

	public static bool IsObjectAbove(Vector3 par1, float par2)
	{
		// Only colliders on the "Enviorment" layer count.
		if (Physics.Raycast(par1 + new Vector3(0f, 0.05f, 0f), Vector3.up, par2, LayerMask.GetMask(new string[]
		{
			"Enviorment"
		})))
		{
			return true;
		}
		return false;
	}

	private static GameObject theLocalPlayer;
}
