/*
 * Tracks every child-of-child object under this manager that has a house or lootable component,
 * and on the server periodically requeues them so loot near players is refilled. LowUpdate runs
 * every 0.025 seconds and does one unit of work per call. It checks one queued building, or, once
 * that queue is empty, tries one pending loot entry. Door states go from the server to clients
 * through the RPCs, and houses are found by their houseID in the same building list.
 */
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using System;
using UnityEngine;
using UnityEngine.Networking;

public class BuildingManager : NetworkBehaviour 
{
	public static BuildingManager singleton = null;

	private float refreshLootDelay = 90f;
	/// <summary>
	/// Starting far above refreshLootDelay makes the first server Update after the building scan
	/// refresh loot at once, not after 90 seconds.
	/// </summary>
	private float lootTick = 1000f;

	private List<Transform> buildings = new List<Transform>();

	private float spawnRadius = 200f;
	private float spawnInnerRadius = 30f;

	private Queue<Transform> buildingsToCheckLoot = new Queue<Transform>();

	[HideInInspector] public Queue<LootData> potentialLootToSpawn = new Queue<LootData>();

	public void Start ()
	{
		singleton = this;

		InvokeRepeating("LowUpdate", 0, 0.025f);
	}

	private bool firstBuildingLoad = true;

	public void Update ()
	{
		// The scan runs only once, on the first Update, so only buildings already parented two
		// levels under this object at that moment are ever tracked.
		if (firstBuildingLoad)
		{
			for (int i = 0; i < this.transform.childCount; i++)
			{
				Transform cube = this.transform.GetChild(i);
				if (cube.childCount > 0)
				{
					for (int j = 0; j < cube.childCount; j++)
					{
						Transform building = cube.GetChild(j);
						if (building.GetComponent<EntityHouse>() != null || building.GetComponent<EntityLootable>() != null)
						{
							buildings.Add(building);
						}
					}
				}
			}

			firstBuildingLoad = false;
		}
		else
		{
			if (isServer)
			{
				lootTick += Time.deltaTime;
				// Time builds up only on the server. With a 90 second delay, loot is requeued
				// every 90 seconds, and the tick resets to zero rather than carrying the
				// overshoot.
				if (lootTick >= refreshLootDelay)
				{
					RefreshLoot();
					lootTick = 0;
				}
			}
		}
	}

	public void LowUpdate()
	{
		if (isServer)
		{
			if (buildingsToCheckLoot.Count > 0)
			{
				Transform building = buildingsToCheckLoot.Dequeue();
				EntityLootable l = building.GetComponent<EntityLootable>();

				if (l != null)
				{
					Vector3 pos = building.position;
					// A lootable is refreshed only when some player is within 200 units but none
					// is within 30, so loot does not reappear right beside a player.
					if (GameObjectUtil.GetFirstPlayerInRadius(pos, spawnRadius) != null && GameObjectUtil.GetFirstPlayerInRadius(pos, spawnInnerRadius) == null)
					{
						l.RefreshLootWithChecks(this);
					}
				}
			}
			else
			{
				if (potentialLootToSpawn.Count > 0)
				{
					LootData loot = potentialLootToSpawn.Dequeue();

					// If any ground item collider lies within 2 units of the spot, the entry is
					// dropped, not retried.
					Collider[] cols = Physics.OverlapSphere(loot.pos, 2.0f, LayerMask.GetMask("Ground Item"));

					if (cols.Length == 0)
					{
						ItemStack stack = LootManager.Instance().GetRandomItemStackObjectFromLootType(loot.Type);

						if (stack != null)
						{
							Vector3 position = loot.pos + new Vector3(0, 0.25f, 0);
						
							EntityItem item = EntityItem.CreateEntityItem(stack, position);
							NetworkServer.Spawn(item.gameObject);
						}
					}
				}
			}
		}
	}

	public void RefreshLoot()
	{
		buildingsToCheckLoot.Clear();
		// Replaces the queue with a copy of the full building list, so every tracked building is
		// checked again at one per LowUpdate call.
		buildingsToCheckLoot = new Queue<Transform>(buildings);
	}

	public void UpdateDoorState(int par1, int par2, bool par3)
	{
		// Only a server that is not also a client sends the RPC.
		if (isServer && !isClient)
		{
			RpcSendDoorStates(par1, par2, par3);
		}
	}

	[ClientRpc] 
	public void RpcSendDoorStates(int par1, int par2, bool par3)
	{
		EntityHouse house = GetBuildingFromID(par1);

		if (house != null)
		{
			EntityDoor door = house.GetDoorFromID(par2);

			if (door != null)
			{
				door.SetState(par3);	
			}
			else
			{
				print("No door found!");
			}
		}
		else
		{
			print("No house found!");
		}
	}

	[Command]
	public void CmdRequestDoorStates(GameObject par1, int par2)
	{
		EntityHouse house = GetBuildingFromID(par2);

		if (house != null)
		{
			// The reply always covers door IDs 0 to 7, and slots with no door stay false.
			int[] doors = new int[8];
			bool[] state = new bool[8];
			for (int i = 0; i < doors.Length; i++)
			{
				doors[i] = i;
				if (house.GetDoorFromID(i) != null)
				{
					state[i] = house.GetDoorFromID(i).isOpen;
				}
			}

			TargetDoorState(par1.GetComponent<NetworkIdentity>().connectionToClient, par2, doors, state);
		}
	}

	[TargetRpc]
	public void TargetDoorState(NetworkConnection par1, int par2, int[] doorIDs, bool[] doorState)
	{
		EntityHouse house = GetBuildingFromID(par2);

		if (house != null)
		{
			for (int i = 0; i < doorIDs.Length; i++)
			{
				int doorID = doorIDs[i];

				EntityDoor d = house.GetDoorFromID(doorID);
				if (d != null)
				{
					d.SetState(doorState[i]);
				}
			}
		}
	}

	public void SendDoorStatesToConnection(NetworkConnection par1)
	{
		for (int i = 0; i < buildings.Count; i++)
		{
			EntityHouse house = buildings[i].GetComponent<EntityHouse>();

			if (house != null)
			{
				int[] doors = new int[8];
				bool[] state = new bool[8];
				bool isOpen = false;
				for (int j = 0; j < doors.Length; j++)
				{
					doors[j] = j;
					if (house.GetDoorFromID(j) != null)
					{
						state[j] = house.GetDoorFromID(j).isOpen;
						if (state[j])
						{
							isOpen = true;
						}
					}
				}

				// Houses whose doors are all closed are skipped, so the connection only gets
				// houses with at least one open door.
				if (isOpen)
				{
					TargetDoorState(par1, house.houseID, doors, state);
				}
			}
		}
	}

	public EntityHouse GetBuildingFromID(int par1)
	{
		// A linear search that returns the first house with a matching ID. It returns null when
		// none matches, including before the first scan.
		foreach (Transform t in buildings)
		{
			EntityHouse house = t.GetComponent<EntityHouse>();
			if (house != null)
			{
				if (house.houseID == par1)
				{
					return house;
				}
			}
		}
		return null;
	}
}
