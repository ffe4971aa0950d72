/*
 * Runs one networked zombie. The server picks a player target, chases it with the NavMeshAgent and
 * bites it when close. When it dies it tells clients to spawn a ragdoll and drops loot.
 * FixedUpdate runs the timers on every side, while the steering is server-only:
 * CheckNearbyForPlayer, AgroEntity and CanSee choose a target, CreatePathToTarget sends the agent
 * toward it, and AttackTarget deals damage. Damage lowers health through AttackEntityFrom. That
 * health feeds the bleed effect and the post-death timer in FixedUpdate. Update removes navigation
 * and gravity on pure clients and feeds the inherited position sync.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.AI;

public class EntityZombie : Entity
{
    /// <summary>
    /// Synced to clients. The server replaces this starting 80 with a roll in Start.
    /// </summary>
    [SyncVar]
    public int health = 80;
    [Space(10)]
    public float visablityDistance = 20;

    /// <summary>
    /// Seconds between SetDestination calls while chasing a target.
    /// </summary>
    public float repathRate = 1f;

    public int damageDealt = 10;

    /// <summary>
    /// Written only by the server each fixed step and synced. It drives the walk animation
    /// everywhere and decides whether the ragdoll gets a forward push.
    /// </summary>
    [SyncVar]
    [HideInInspector]
    public bool isWalking;

    /// <summary>
    /// Together with delayCheck, this limits the player search to once per second.
    /// </summary>
    private float tickCheck;
    private float delayCheck = 1f;

    //Target/Agro
    private float tickPostDeath;

    private GameObject targetEntity;

    /// <summary>
    /// Seconds a target may stay beyond visablityDistance before it is dropped.
    /// </summary>
    private float delayTargetInRange = 5f;
    private float tickTargetInRange;

    private Animator animator;
    private NavMeshAgent theAgent;

    /// <summary>
    /// At or inside this distance the zombie stops and attacks instead of pathing.
    /// </summary>
    private float hitDistance = 1.5f;

    //Attacking
    private float tickAttack;
    /// <summary>
    /// Minimum seconds between successful bites.
    /// </summary>
    private float delayAttack = 0.5f;

    //Bleeding
    private float delayBleed = 0.5f;
    private float tickBleed;

    private float repathTick;

    /// <summary>
    /// Synced so that clients running RpcRagdoll use the knockback the server computed from the
    /// last bullet hit.
    /// </summary>
    [SyncVar]
    Vector3 ragdollExtraVelocity = new Vector3(0,0,0);
    public GameObject theRagdoll;

    private float tickRandomSound;
    private float delayRandomSound = 5;

    /// <summary>
    /// Loot pool filled in Start. SpawnItemsOnDeath picks from it uniformly.
    /// </summary>
    private List<int> itemsToSpawn = new List<int>();

    /// <summary>
    /// Seconds spent in water. Drowning damage starts once this reaches 4.
    /// </summary>
    private float tickWaterDeath;
    private float tickWaterDeathDamage;

    // Use this for initialization
    void Start()
    {
        // Only the server gets the agent and random stats, so theAgent stays null on a pure client
        // and is only used inside server branches.
        if (isServer)
        {
            theAgent = GetComponent<NavMeshAgent>();
            theAgent.speed = UnityEngine.Random.Range(2.8f, 3.4f);
            // The integer Range excludes its maximum, so health is 50 to 100.
            health = UnityEngine.Random.Range(50,101);
        }

        animator = GetComponentInChildren<Animator>();
        
        // The first groan comes after 5 to 15 seconds. Later groans come every 5 to 10 seconds.
        delayRandomSound = UnityEngine.Random.Range(5f, 15f);

        itemsToSpawn.Add(Item.CANNED_BEANS.itemID);
        itemsToSpawn.Add(Item.RAG_BLOODY.itemID);
        itemsToSpawn.Add(Item.SODA_COLA.itemID);
        itemsToSpawn.Add(Item.GOLF_CLUB.itemID);
        itemsToSpawn.Add(Item.EMPTY_CAN.itemID);
        itemsToSpawn.Add(Item.CAR_WRENCH.itemID);

        // The integer roll is 0 to 99, so about 1 zombie in 100 starts on fire.
        isOnFire = UnityEngine.Random.Range(0, 100)==0;

        // On a host, which is both client and server, the NetworkProximityChecker is removed from
        // this object.
        if (isClient && isServer)
        {
            Destroy(GetComponent<NetworkProximityChecker>());
        }
    }

    private void FixedUpdate()
    {
        //If the object we have set active, actually set the animator value
        if (animator.gameObject.activeSelf)
        {
            // Reads the synced isWalking, so clients animate from the server's state.
            animator.SetBool("IsWalking", this.isWalking);
        }

        tickCheck += Time.fixedDeltaTime;


        if (isServer)
        {
            // Cleared every step. Only the chase branch below sets it true again, so it stays true
            // only while the zombie pursues a live target.
            isWalking = false;
        }


        tickRandomSound += Time.fixedDeltaTime;
        if(tickRandomSound >= delayRandomSound){
            AudioManager.GetAudioManager().PlaySound("Zombie/groan", transform.position+new Vector3(0,1,0), 1,UnityEngine.Random.Range(0.75f, 1.1f));

            this.tickRandomSound = 0;
            this.delayRandomSound = 5+UnityEngine.Random.Range(0f,5f);
        }

        if (tickCheck>=delayCheck)
        {
            // The search returns true only when a new target was set, so this pathing call runs on
            // target changes. Ongoing pursuit uses the repath timer further down.
            if (CheckNearbyForPlayer(visablityDistance))
            {
                CreatePathToTarget();
            }

            tickCheck = 0;
        }

        //Zombies and water
        if (this.IsInWater())
        {
            // Example: after 4 seconds in water, 10 damage lands each further second, so a
            // 50-health zombie dies about 9 seconds after entering. Leaving the water resets only
            // the 4-second delay.
            if (tickWaterDeath>=4)
            {
                tickWaterDeathDamage += Time.deltaTime;

                if (tickWaterDeathDamage>=1)
                {
                    this.AttackEntityFrom(DamageSource.drowning, 10);
                    tickWaterDeathDamage = 0;
                }
            }else
            {
                tickWaterDeath += Time.deltaTime;
            }
        }else { tickWaterDeath = 0; }

        
        //bleedout
        if (health<=40 && health>0)
        {
            // At 1 to 40 health, a flesh particle plays every 0.5 seconds.
            if (tickBleed <= delayBleed)
            {
                tickBleed += Time.fixedDeltaTime;
                if (tickBleed > delayBleed)
                {
                    ParticleEffectManager.Instance().PlayParticleEffect("Impact Flesh", new Vector3(transform.position.x, transform.position.y + 0.6f, transform.position.z), new Vector3(0,0,0));

                    this.tickBleed = 0;
                }

            }
        }

        // The counter stops growing just past delayAttack, which keeps it bounded until
        // AttackTarget resets it.
        if (tickAttack <= delayAttack)
        {
            tickAttack += Time.fixedDeltaTime;
        }

        if (health<=0)
        {
            // Two seconds after health reaches zero, whichever side still holds this object
            // destroys it.
            tickPostDeath += Time.fixedDeltaTime;
            if (tickPostDeath >= 2)
            {
                DestroyEntity();
            }
        }

        if ( health>0 && isServer && targetEntity!=null)
        {

            // Chasing counts as walking until the branches below clear it on reaching attack
            // range.
            isWalking = true;

            Entity targetEntityEntity = targetEntity.GetComponent<Entity>();

            float distance = Vector3.Distance(targetEntity.transform.position, transform.position);

            Debug.DrawRay(transform.position+new Vector3(0,1,0), transform.forward*0.4f);
            // A wall on the "Enviorment" layer within 0.4 units straight ahead zeroes the agent's
            // velocity for this step.
            if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), transform.forward, 0.4f, LayerMask.GetMask("Enviorment")))
            {
                theAgent.velocity = new Vector3(0, 0, 0);
            }

            // A dead target is dropped and the path and loss timer are cleared. The return skips
            // attacking and repathing.
            if(targetEntityEntity.isDead){
                this.targetEntity = null;
                theAgent.ResetPath();
                	this.tickTargetInRange = 0;
            	return;
            }

            // Inside hitDistance the zombie stops and bites, and isWalking is cleared so the
            // animation idles.
            if (distance <= this.hitDistance)
            {
            	this.isWalking = false;
                theAgent.ResetPath();
                AttackTarget();
            	return;
            }else {
            	// Example: with the default 20 and 5, a target that stays more than 20 units away
            	// for 5 accumulated seconds is dropped. Coming back within range resets the timer.
            	if (distance > visablityDistance)
                {
                    //He's left our visability, increase visability meter till max and then remove it!
                    tickTargetInRange += Time.fixedDeltaTime;
                    if (tickTargetInRange>=delayTargetInRange)
                    {
                        this.targetEntity = null;
                        theAgent.ResetPath();
                        tickTargetInRange = 0;
                        return;
                    }
                }else
                {
                    this.tickTargetInRange = 0;
                }

                //Move the zombie to the target
                    this.repathTick += Time.fixedDeltaTime;
                    // The path is refreshed every repathRate seconds, because SetDestination only
                    // captures the target's position at the moment of the call.
                    if (repathTick >= repathRate)
                    {
                        CreatePathToTarget();
                        repathTick = 0;
                    }
            	}
        }
        
    }

    public void Update()
    {
        //Client side code
        if(isClient && !isServer){

            //destory nav agent if client 
            if(GetComponent<NavMeshAgent>() != null){
                // A pure client removes its NavMeshAgent and disables rigidbody gravity. Both
                // checks then fail on later frames.
                Destroy(GetComponent<NavMeshAgent>());
            }

            if(this.rigBody.useGravity)
            {
                rigBody.useGravity = false;
            }
        }

        if (isServer && !isClient)
        {
            // A dedicated server copies the position and the agent's direction into the inherited
            // sync fields before the two network updates. The direction is normalized, so speed is
            // lost. A host skips both branches.
            realPosition = transform.position;
            realVelocity = this.theAgent.velocity.normalized;
        }

        UpdateNetworkedPosition();
        UpdateNetworkRotation();

        this.UpdateFireChances();
    
    }

    //Getters/setters

    public override Quaternion GetRotation()
    {
        return transform.rotation;
    }

    public override void SetRotation(Quaternion par1)
    {
        transform.rotation = par1;
    }

    /// <summary>
    /// Checks for players in the radius of length parameter for agro
    /// </summary>
    /// <param name="par1"></param>
    /// <returns></returns>
    public bool CheckNearbyForPlayer( float par1)
    {
        // Only colliders on the "Player" layer are considered. A zombie at zero health never picks
        // a target.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, par1, LayerMask.GetMask("Player"));

        if (hitColliders.Length > 0 && health>0)
        {
            //we found a player! pick a target
            for (int i = 0; i < hitColliders.Length; i++)
            {
                GameObject player = hitColliders[i].gameObject;

                if (player!=null)
                {
                    if (player.activeSelf)
                    {
                        if (targetEntity!=null)
                        {
                            //Ignore everyting that is already the target
                            if (targetEntity == player)
                            {
                                // The current target is skipped, so only a different player can
                                // replace it.
                                continue;
                            }
                        }

                        //Agro anythign with a step of vision
                        if (AgroEntity(player) && CanSee(player))
                        {
                            // The first visible player that is closer than the current target
                            // wins, or any visible player if there is no target. Only that case
                            // returns true.
                            this.SetTarget(player);
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks to see if the gameobject should try and get agro
    /// </summary>
    /// <param name="par1"></param>
    public bool AgroEntity(GameObject par1)
    {
        //No target then Agro it
        if (targetEntity == null)
        {
            return true;
        }

        //Check if there is already an existing target first THEN try and get a new target
        if (targetEntity != null)
        {
            // Example: current target 10 units away, candidate 6 units away, so switch. At equal
            // distance the old target is kept.
            float targetDistance = Vector3.Distance(targetEntity.transform.position, transform.position);
            float newDistance = Vector3.Distance(par1.transform.position, transform.position);

            if (newDistance < targetDistance)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks to see if we can see the player with a raycast.
    /// </summary>
    /// <returns></returns>
    public bool CanSee( GameObject par1)
    {
        // Both ends are raised 1 unit. The ray has no length limit and no layer mask, so the first
        // collider hit must be the player itself.
        Vector3 start = this.transform.position + new Vector3(0, 1, 0);
        Vector3 end = par1.transform.position + new Vector3(0, 1, 0);
        Vector3 direction = end - start;
        RaycastHit hit;

        if (Physics.Raycast(start, direction, out hit))
        {
            if (hit.transform.gameObject == par1)
            {
                //check for stealth
                float distance_to_hit = Vector3.Distance(start, hit.point);

                EntityPlayer player = par1.GetComponent<EntityPlayer>();

                if(player!=null){
                    // Stealth: a prone player is seen only within 12 units, or within 4 with a
                    // ghillie. A standing ghillie wearer is seen within 15. Other players are seen
                    // at any distance the ray reaches.
                    if (player.isProne)
                    {
                        if (distance_to_hit>12) { return false; }
                        if (player.inventoryArmor.IsWearingGhillie() && distance_to_hit>4) { return false; }
                    }

                    if (player.inventoryArmor.IsWearingGhillie() && distance_to_hit > 15) { return false; }
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }


    public void AttackTarget()
    {

        if (targetEntity != null)
        {

            // Bites are gated by the cooldown, a live and vulnerable target, and line of sight.
            if (tickAttack >= delayAttack)
            {
                Entity targetEntityEntity = targetEntity.GetComponent<Entity>();

                if (targetEntityEntity != null)
                {
                    if (!targetEntityEntity.isInvulnerable && !targetEntityEntity.isDead)
                    {
                        if (this.CanSee(targetEntity))
                        {
                            if (targetEntityEntity.AttackEntityFrom(new DamageSourceEntity("zombie", this), GetDamageStrength()))
                            {
                                this.RpcPlayAnimation("Bite");
                                AudioManager.GetAudioManager().PlaySound("Impacts/flesh" + UnityEngine.Random.Range(1, 4), this.transform.position + new Vector3(0, 1, 0),1,1);
                                // The cooldown resets only when the target accepted the damage. A
                                // refused hit can be retried on the next step.
                                tickAttack = 0;
                            }
                        }
                    }
                }
            }
        }
    }



    public override bool AttackEntityFrom(DamageSource par1, int par2)
    {
        //Server authority
        if (isServer)
        {
            //Server side, we can handle the health now
            Vector3 bloodPoint = transform.position;
            // The blood point lies halfway between the hit point and the zombie's centre line at
            // the hit's height.
            if (par1 is DamageSourceMelee)
            {
                DamageSourceMelee attackSource = (DamageSourceMelee)par1;
                Vector3 hitPoint = attackSource.hitPoint;
                Vector3 standardHit = new Vector3(transform.position.x, hitPoint.y, transform.position.z);
                bloodPoint = Vector3.Lerp(standardHit, hitPoint, 0.5f);
            }

            if (par1 is DamageSourceBullet)
            {
                DamageSourceBullet attackSource = (DamageSourceBullet)par1;
                Vector3 hitPoint = attackSource.hitPoint;
                Vector3 standardHit = new Vector3(transform.position.x, hitPoint.y, transform.position.z);
                bloodPoint = Vector3.Lerp(standardHit, hitPoint, 0.5f);



                //Ragdoll velocity addition
                ItemGun gun = attackSource.stack.GetItem() as ItemGun;
                // Example: a 40-damage gun gives 40 * 12 / 80 = 6 knockback. Any gun of 80 or more
                // damage is capped at 12.
                int gunDamage = gun.gunDamage > 80 ? 80 : gun.gunDamage;
                float ragdollPostForce = (((float)gunDamage) * 12) / 80;

                // Knockback points from the shooter toward the hit point.
                ragdollExtraVelocity = (attackSource.hitPoint - attackSource.entitySource.transform.position).normalized * ragdollPostForce;

            }

            //Zombie doesn't hurt so much when walking
            theAgent.velocity = theAgent.velocity * 0.25f;

            // Damage applies only while alive, so a zombie already at zero returns false and never
            // repeats the death steps.
            if (this.health > 0)
            {
                this.health -= par2;

                //dead, RPC to all clients to spawn a ragdoll, then destroy self serverside
                if (health <= 0)
                {
                    // The ragdoll RPC and loot happen first. The server copy is removed 0.1
                    // seconds later.
                    this.RpcRagdoll();
                    SpawnItemsOnDeath();
                    Destroy(gameObject, 0.1f);
                }

                //Spawn the blood effect
                ParticleEffectManager.Instance().PlayParticleEffect("Impact Flesh", bloodPoint, new Vector3(0, 0, 0));

                // Drowning damage also shows a water ring at waist height.
                if(par1 == DamageSource.drowning){
                    ParticleEffectManager.Instance().PlayParticleEffect("Impact Water Ring", this.transform.position + new Vector3(0, 0.5f, 0), Vector3.up);
                }

                return true;
            }

        }

        // Non-server calls always land here and report no damage.
        return false;
    }

    [ClientRpc]
    public void RpcRagdoll()
    {
        GameObject ragdoll = Instantiate(this.theRagdoll);
        ragdoll.transform.position = transform.position;
        ragdoll.transform.rotation = transform.rotation;

        //give a bit of forward velocity while ragdolling
        Vector3 velocityForward = this.transform.forward.normalized * 2.5f;
        // The ragdoll gets 2.5 units of forward push if the zombie was walking, plus the synced
        // bullet knockback. The client copy of the zombie is then destroyed.
        ragdoll.GetComponent<EntityPlayerRagdoll>().StartRagdollWithVelocity((isWalking ? velocityForward : new Vector3(0, 0, 0))+ragdollExtraVelocity);

        Destroy(gameObject);

    }

    public void SpawnItemsOnDeath()
    {

        //Spawn bones

        int amountBones = UnityEngine.Random.Range(0, 3);

        // Bones drop with a 1 in 3 chance, and then in a count of 0 to 2, so a successful roll can
        // still drop none.
        if (UnityEngine.Random.Range(0, 3) == 0)
        {
            for (int i = 0; i < amountBones; i++)
            {
                GameObjectUtil.SpawnItemStack(new ItemStack(Item.BONE.itemID, 1), transform.position + new Vector3(0, 1, 0), true);
            }
        }

        // With a 1 in 6 chance, one item drops from the six-entry pool.
        if (UnityEngine.Random.Range(0, 6) == 0)
        {
            int random_item = itemsToSpawn[UnityEngine.Random.Range(0, itemsToSpawn.Count)];
            GameObjectUtil.SpawnItemStack(new ItemStack(random_item, 1), transform.position + new Vector3(0, 1, 0), true);
        }
    }


    //RUN ON SERVER ONLY

    /// <summary>
    /// ONLY RUN THIS ON SERVER
    /// </summary>
    /// <param name="par1"></param>
    public void SetTarget(GameObject par1)
    {
        targetEntity = par1;

    }

    /// <summary>
    /// ONLY RUN ON SERVER
    /// </summary>
    public void CreatePathToTarget()
    {
        if (targetEntity!=null)
        {
            if (isServer)
            {
                // Only the server sets a destination, and it is the target's position at the time
                // of this call.
                theAgent.SetDestination(targetEntity.transform.position);
            }
        }
    }

    public bool HasTarget()
    {
        return targetEntity != null;
    }




    //ALL RPCS
    [ClientRpc]
    public void RpcPlayAnimation(String par1)
    {
        // Plays the named animator state on every client, for example "Bite" after a successful
        // attack.
        animator.Play(par1);
    }


    //Other
    public int GetDamageStrength()
    {
        return damageDealt;
    }
}
