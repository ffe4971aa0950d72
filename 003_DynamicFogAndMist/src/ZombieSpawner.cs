/*
 * Server-side spawner, polled every 0.05 seconds while at least one tagged player exists. About
 * every 30 seconds it spawns 1 to 3 zombies near each player, and every 15 seconds it despawns
 * tracked zombies with no player within 180 units. The zombies list holds only what this spawner
 * created. The global cap of 30 is checked against all objects tagged "EntityZombie", while the
 * per-spawn limit uses the list count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ZombieSpawner : NetworkBehaviour
{

    public GameObject zombiePrefab;
    [Space(10)]
    public bool spawnZombies = true;

    private float spawnFrequency = 30;
    /// <summary>
    /// Starting at 5 makes the first spawn happen after 25 seconds instead of 30.
    /// </summary>
    private float spawnTick = 5;
    private float despawnFrequency = 15f;
    private float despawnTick;

    private int maxZombiesPerPlayer = 3;
    private int maxZombies = 30;
    private int zombiesRadius = 180;

    private int zombieSpawnableRadius = 75;
    private int zombieSpawnableRadiusInner = 35;

    /// <summary>
    /// Shared spawn anchor for one player's batch. Vector3.zero means no anchor yet.
    /// </summary>
    private Vector3 lastPosition = Vector3.zero;
    private List<EntityZombie> zombies = new List<EntityZombie>();


    public bool debug;


    public void Start()
    {
        // LowUpdate adds 0.05 to its timers per call, matching this repeat interval.
        InvokeRepeating("LowUpdate", 0, 0.05f);
    }

    public void LowUpdate()
    {
        if(debug){print("ZombieSpawner: Running Updates");}

        if (!spawnZombies || !SettingsManager.SERVER_ZOMBIES) { return; }

        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        if(players.Length>0)
        {
            spawnTick += 0.05f;
            despawnTick += 0.05f;

            if (spawnTick>=spawnFrequency)
            {
                int zombieCount = GameObject.FindGameObjectsWithTag("EntityZombie").Length;
                if (zombieCount < this.maxZombies)
                {
                    if (debug) { print("ZombieSpawner: Updating Zombies"); }
                    UpdateZombies();
                }

                spawnTick = 0;
                // A spawn pass returns early, so a despawn that is also due waits for the next
                // call.
                return;
            }

            if (despawnTick>=despawnFrequency)
            {
                if (debug) { print("ZombieSpawner: Destroying Zombies"); }
                CheckZombiesForDespawn();
                despawnTick = 0;
            }


        }
    }


    /// <summary>
    /// Checks to see if the zombie is outside any players radius
    /// </summary>
    private void CheckZombiesForDespawn()
    {
        if (zombies.Count > 0)
        {
            // The loop walks backwards so RemoveAt does not shift entries not yet visited.
            for (int i = zombies.Count - 1; i >= 0; i--)
            {
                EntityZombie zombie = zombies[i];

                if (zombie!=null && !zombie.isDead)
                {
                    if (GameObjectUtil.GetFirstPlayerInRadius(zombie.transform.position, zombiesRadius) == null)
                    {
                        zombies.RemoveAt(i);
                        Destroy(zombie.gameObject);
                    }
                }
                else
                {
                    // Destroyed or dead zombies are only removed from tracking, without another
                    // Destroy.
                    zombies.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Spawns zombies near every player
    /// </summary>
    private void UpdateZombies()
    {

        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        if (players.Length > 0)
        {

            for (int i = 0; i < players.Length;i++ )
            {
                EntityPlayer player = players[i].GetComponent<EntityPlayer>();

                SpawnPotentialZombiesNear(player.transform.position);
            }

        }
    }

    /// <summary>
    /// Spawns a few zombies near a player if certain conditions are met
    /// </summary>
    /// <param name="par1"></param>
    private void SpawnPotentialZombiesNear(Vector3 par1)
    {
        // The integer Range gives 0 to 2, so each player gets 1 to 3 attempts.
        int amountRandom = UnityEngine.Random.Range(0, this.maxZombiesPerPlayer)+1;
        if (debug) { print("ZombieSpawner: Checking Around Player"); }

        for (int i = 0; i < amountRandom; i++)
        {
            //Find a place to spawn if there isnt one
            if (zombies.Count < GetAmountZombiesAllowedToSpawn())
            {
                //Get a position to spawn the zombies
                if (lastPosition == Vector3.zero)
                {
                    // The anchor is picked 35 to 75 units from the player, once per batch.
                    lastPosition = GameObjectUtil.GetNextRandomPositionAround(par1, this.zombieSpawnableRadiusInner, this.zombieSpawnableRadius);
                }

                //We have a spawning place
                if (lastPosition != Vector3.zero)
                {
                    Vector3 realPosition = new Vector3(lastPosition.x, lastPosition.y, lastPosition.z);

                    //The old spawn was used, when another zombie has to spawn, do some new checks
                    Vector3 newPosition = GameObjectUtil.GetNextRandomPositionAround(realPosition, 1, 4);
                    if (newPosition != Vector3.zero)
                    {
                        //we found an edited spawn place
                        realPosition = newPosition;
                    }

                    //Spawn da zombie
                    SpawnZombie(realPosition);
                    if (debug) { print("ZombieSpawner: Spawning"); }
                }
            }
        }

        // Cleared so the next player's batch chooses its own anchor.
        lastPosition = Vector3.zero;
    }

    public void SpawnZombie(Vector3 par1)
    {
        //Only server
        if (isServer)
        {

            // Random yaw of 0 to 179 degrees, since the integer Range excludes 180.
            Quaternion spawnRotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 180), 0);
            GameObject zombie = Instantiate(this.zombiePrefab, par1, spawnRotation);
            zombies.Add(zombie.GetComponent<EntityZombie>());
            // The zombie is tracked before being spawned to clients.
            NetworkServer.Spawn(zombie);
        }
    }

    public int GetAmountZombiesAllowedToSpawn()
    {
        int playerCount = GameObject.FindGameObjectsWithTag("Player").Length;
        // Example: 2 players allow 24 tracked zombies, and 3 or more players hit the cap of 30.
        int amount = playerCount * 12;

        return Mathf.Min(amount, this.maxZombies);
    }

}
