/*
 * Implements a firearm that stores its remaining ammo in the stack's damage value and splits each
 * shot between the local client and the command and RPC handlers. On the owning client, OnUpdate
 * runs the fire and reload timers and reads R and Fire1. It either sends a reload command or calls
 * OnClientTriggerPulled, which sends a trigger command, spawns a local bullet and applies recoil.
 * OnItemCommandReceived routes those commands to OnTriggerPulled and OnReload, which spend or
 * refill ammo and broadcast RPCs that OnItemRpcReceived replays for other players. Attachments are
 * item IDs kept under "slotN" keys in the stack's JSON data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class ItemGun : Item
{
    public int gunDamage;
    public float gunRecoil;

    public int ammoMax;
    public int ammoItemID;
    public float delayReload;
    public float delayFire;
    /// <summary>
    /// These countdowns live on the item definition in Item.itemsList, not on the ItemStack, so
    /// every stack of this gun shares them.
    /// </summary>
    public float tickReload = 0f;
    public float tickFire = 0f;

    public GunFiremode firemode;
    /// <summary>
    /// Only spreadIncreaseFired, spreadMax and spreadMin are passed on here, to AdjustGunSpread
    /// after each client shot. spreadIncreaseFired is also shown in the tooltip.
    /// </summary>
    public float spreadIncreaseFired = 4F;
    public float spreadIncreaseMovement = 0.15F;
    public float spreadDecrease = -0.2F;
    public float spreadMax = 10F;
    public float spreadMin = 0.2F;

    public float bulletDistanceMax = 250F;
    /// <summary>
    /// bulletDistanceDropoff is the base effective range that GetEffectiveRange scales by a slot 2
    /// attachment.
    /// </summary>
    public float bulletDistanceDropoff = 150F;
    public float bulletDropoffRate = 0.02f;

    public float movementPenaltyAiming = 0.65f;
    public float zoomLevel = 1.5f;
    public String gunType = "rifle";

    public List<int> allowedAttachments = new List<int>();

    /// <summary>
    /// The gun is limited to one per stack because its ammo count lives in that stack's damage
    /// value. ammoMax and itemMaxDamage are only set later by SetAmmunition.
    /// </summary>
    public ItemGun(int par1, int par2, String par3, GunFiremode par4, float par5, float par6, float par7) : base(par1)
    {
        gunDamage = par2;
        gunType = par3;
        firemode = par4;
        delayFire = par5;
        delayReload = par6;
        gunRecoil = par7;
        setStackLimit(1);
    }

    public override void OnUpdate(ItemStack par1, EntityPlayer par2)
    {
        // Input is handled only on the local player's client, while this exact stack is held, no
        // GUI is open and the head is above water.
        if (par2.isClient && par2.isLocalPlayer && par2.inventory.GetHeldItemStack() == par1 && !GUIManager.Instance().IsGUIOpen() && !par2.IsHeadUnderWater())
        {
            // The fire timer keeps counting down during a reload.
            if (tickFire > 0)
                tickFire -= Time.deltaTime;

            if (tickReload > 0F)
            {
                tickReload -= Time.deltaTime;
            }
            else
            {
                // Sprinting, or moving while prone, blocks both reloading and firing. The timers
                // above have already been decremented by this point.
                if (par2.IsSprinting())
                    return;

                if (par2.isProne && par2.IsWalking())
                    return;

                // A reload needs R pressed, a gun that is not full and ammo in the inventory. The
                // ammo itself is moved by OnReload when the command arrives. Setting tickReload
                // here ignores further input until delayReload has elapsed.
                if (Input.GetKeyDown(KeyCode.R) && !HasMaxAmmo(par1) && GetAmmoInInventory(par2) > 0)
                {
                    par2.isAiming = false;
                    par2.CmdSendItemCommand("reload", par2.GetClientCamera().transform.position, par2.GetClientCamera().transform.forward);

                    if (gunType == "rifle")
                        par2.PlayAnimationLocally("Player FP Holding Rifle Reload", 2);

                    if (gunType == "pistol")
                        par2.PlayAnimationLocally("Player FP Holding Pistol Reload", 2);

                    tickReload = delayReload;
                }
                else
                {
                    // Full auto uses GetButton, so holding the button fires each time tickFire
                    // runs out. Semi auto uses GetButtonDown, giving one shot per press. Any other
                    // firemode value never fires.
                    if (firemode == GunFiremode.FULL_AUTOMATIC)
                    {
                        if (Input.GetButton("Fire1") && tickFire <= 0F)
                        {
                            OnClientTriggerPulled(par1, par2);
                            tickFire = delayFire;
                        }
                    }
                    else if (firemode == GunFiremode.SEMI_AUTOMATIC)
                    {
                        if (Input.GetButtonDown("Fire1") && tickFire <= 0F)
                        {
                            OnClientTriggerPulled(par1, par2);
                            tickFire = delayFire;
                        }
                    }
                }
            }
        }
    }

    public void OnClientTriggerPulled(ItemStack par1, EntityPlayer par2)
    {
        Transform cameraTransform = par2.GetClientCamera().transform;
        GunEventsHandler handler = GetObjectHandler(par2);

        // Nothing happens when the gun is empty or the held object has no GunEventsHandler.
        if (GetAmmoRemaining(par1) <= 0)
            return;

        if (handler == null)
            return;

        // Spread is used as a Slerp fraction toward a random direction. For example, a gun spread
        // of 10 gives 0.025, turning the shot 2.5% of the way toward a random unit vector.
        float gunspread = par2.GetGunSpread() * 0.0025F;
        Vector3 direction = Vector3.Slerp(cameraTransform.forward, UnityEngine.Random.onUnitSphere, gunspread);

        // The already-spread direction is sent with the command, so OnTriggerPulled fires along
        // the same ray the client chose.
        par2.CmdSendItemCommand("trigger", cameraTransform.position, direction);
        handler.OnBulletFired(par2, par1, this, direction);

        // Only a client that is not also the server spends ammo here. On a host, OnTriggerPulled's
        // DamageItem is the one decrement, so ammo is not counted twice.
        if (par2.isLocalPlayer && !par2.isServer)
            par1.DamageItem(1);

        par2.AdjustGunSpread(spreadIncreaseFired, spreadMax, spreadMin);

        // A pure client spawns a local bullet starting at the first child of the handler's
        // animation folder, with no collision callback. On a host, OnTriggerPulled spawns the
        // bullet instead. Bullets are destroyed after 10 seconds.
        if (par2.isClient && !par2.isServer)
        {
            GameObject objectSpawned = GameObject.Instantiate(Resources.Load<GameObject>("Entity Bullet"), par2.transform.position, Quaternion.LookRotation(direction, Vector3.up));
            EntityBullet entityBullet = objectSpawned.GetComponent<EntityBullet>();

            entityBullet.playerShooting = par2;
            entityBullet.gunStack = par1;
            entityBullet.originPosition = handler.animationFolder.transform.GetChild(0).position;
            entityBullet.directionFired = direction;
            entityBullet.distanceEffective = GetEffectiveRange(par1);
            entityBullet.distanceMax = bulletDistanceMax;
            entityBullet.dropRate = bulletDropoffRate;
            entityBullet.SendBullet();

            UnityEngine.Object.Destroy(objectSpawned, 10f);
        }

        // Aiming scales recoil to 85% before ApplyRecoil adds its own walking multiplier.
        ApplyRecoil(GetRecoil(par1) * (par2.isAiming ? 0.85f : 1f), par2);

        if (par2.isAiming)
        {
            if (gunType == "rifle")
                par2.PlayAnimationLocally("Player FP Holding Rifle Aiming Recoil", 2);
            if (gunType == "pistol")
                par2.PlayAnimationLocally("Player FP Holding Pistol Aiming Recoil", 2);
        }
        else
        {
            if (gunType == "rifle")
                par2.PlayAnimationLocally("Player FP Holding Rifle Recoil", 2);
            if (gunType == "pistol")
                par2.PlayAnimationLocally("Player FP Holding Pistol Recoil", 2);
        }
    }

    public override void OnItemCommandReceived(ItemStack par1, EntityPlayer par2, String par3, Vector3 par4, Vector3 par5)
    {
        if (par3 == "trigger")
            OnTriggerPulled(par1, par2, par4, par5);

        if (par3 == "reload")
            OnReload(par1, par2);
    }

    /// <summary>
    /// The local player returns early because it already played these effects in
    /// OnClientTriggerPulled and OnUpdate.
    /// </summary>
    public override void OnItemRpcReceived(ItemStack par1, EntityPlayer par2, String par3, Vector3 par4)
    {
        GunEventsHandler handler = GetObjectHandler(par2);

        if (par2.isLocalPlayer)
            return;

        if (handler == null)
            return;

        if (par3 == "bulletfired")
        {
            handler.OnBulletFired(par2, par1, this, par4);

            // The replayed bullet gets no methodCollided, unlike in OnTriggerPulled, so it applies
            // no damage from this path.
            GameObject objectSpawned = GameObject.Instantiate(Resources.Load<GameObject>("Entity Bullet"), par2.transform.position, Quaternion.LookRotation(par4, Vector3.up));
            EntityBullet entityBullet = objectSpawned.GetComponent<EntityBullet>();

            entityBullet.playerShooting = par2;
            entityBullet.gunStack = par1;
            entityBullet.originPosition = handler.animationFolder.transform.GetChild(0).position;
            entityBullet.directionFired = par4;
            entityBullet.distanceEffective = GetEffectiveRange(par1);
            entityBullet.distanceMax = bulletDistanceMax;
            entityBullet.dropRate = bulletDropoffRate;
            entityBullet.SendBullet();

            UnityEngine.Object.Destroy(objectSpawned, 10f);
        }


        if (par3 == "reload")
            handler.OnReload(par2, par1, this);
    }

    /// <summary>
    /// This is the command-side shot. It checks ammo on its own copy of the stack and uses the
    /// origin and direction sent by the client.
    /// </summary>
    public void OnTriggerPulled(ItemStack par1, EntityPlayer par2, Vector3 par3, Vector3 par4)
    {
        if (GetAmmoRemaining(par1) <= 0)
            return;

        // Debug.DrawRay only draws in the Unity editor's scene view, for 15 seconds.
        Debug.DrawRay(par3, par4 * bulletDistanceMax, Color.cyan, 15F);

        GameObject objectSpawned = GameObject.Instantiate(Resources.Load<GameObject>("Entity Bullet"), par3, Quaternion.LookRotation(par4, Vector3.up));
        EntityBullet entityBullet = objectSpawned.GetComponent<EntityBullet>();

        entityBullet.playerShooting = par2;
        entityBullet.gunStack = par1;
        entityBullet.originPosition = par3;
        entityBullet.directionFired = par4;
        entityBullet.distanceEffective = GetEffectiveRange(par1);
        entityBullet.distanceMax = bulletDistanceMax;
        // Only bullets spawned here get OnBulletCollision, so damage comes only from this path.
        entityBullet.methodCollided = OnBulletCollision;
        entityBullet.dropRate = bulletDropoffRate;
        entityBullet.SendBullet();

        UnityEngine.Object.Destroy(objectSpawned, 10f);

        // Zombies are notified only when slot 2 is empty; any item there prevents it.
        if (GetAttachment(par1, 2) == null)
            entityBullet.NotifyZombies();

        par1.DamageItem(1);
        // The "bulletfired" RPC carries the shot direction so OnItemRpcReceived can replay it for
        // other players.
        par2.RpcSendItemCommand("bulletfired", par4);
    }

    public void OnBulletCollision(EntityPlayer par1, ItemStack par2, CurvedRaycastHit par3)
    {
        // A null hit means the bullet hit nothing. Otherwise the impact effect plays on any
        // object, and gunDamage is applied only when the object has an IEntity.
        if (par3 != null)
        {
            IEntity entityHit = par3.objectHit.GetComponent<IEntity>();
            GameObjectUtil.PerformImpactOnObject(par3.objectHit.gameObject, par3.vecHit, -par3.vecDirectionTraveling, par2);

            if (entityHit != null)
            {
                entityHit.AttackEntityFrom(new DamageSourceBullet("bullet", par1, par2, par3.vecHit), gunDamage);
                if (entityHit is EntityPlayer || entityHit is EntityZombie)
                    par1.PlaySoundHitmarker();
            }
        }
    }

    /// <summary>
    /// Worked example: with ammoMax 30, 12 rounds loaded and 25 in the inventory, k = 37 is capped
    /// to 30, l = 18 rounds are removed, and itemDamage becomes 0.
    /// </summary>
    public void OnReload(ItemStack par1, EntityPlayer par2)
    {
        if (HasMaxAmmo(par1))
            return;

        int i = GetAmmoInInventory(par2);

        if (i == 0)
            return;

        int j = GetAmmoRemaining(par1);
        int max = ammoMax;
        int k = j + i;

        if (k > max)
            k = max;

        int l = k - j;

        par2.inventory.RemoveItemAmount(ammoItemID, l);
        // Ammo is stored in reverse as damage, so a full magazine is itemDamage 0.
        // GetAmmoRemaining then returns 31 - 0 - 1 = 30.
        par1.itemDamage = (ammoMax - k);
        par2.RpcSendItemCommand("reload", new Vector3(0f, 0f, 0f));
    }

    public void ApplyRecoil(float par1, EntityPlayer par2)
    {
        // A System.Random seeded per call only chooses the sign of the horizontal kick, with a
        // 50/50 chance.
        System.Random random = new System.Random();
        float x = par1;

        // Walking raises recoil by 30%. The horizontal kick is then 70–100% of x and the vertical
        // kick 85–100%. For example, x = 2 gives a horizontal kick of 1.4–2 and a vertical kick of
        // 1.7–2.
        if (par2.IsWalking())
            x *= 1.3F;

        float hori = UnityEngine.Random.Range(x * 0.7F, x);
        float vert = UnityEngine.Random.Range(x * 0.85F, x);

        if (random.Next(2) == 0)
            hori = -hori;

        // Only the local player's camera is jolted.
        if (par2.isLocalPlayer)
            par2.GetClientCamera().ApplyCameraJolt(hori, vert);
    }

    public bool HasMaxAmmo(ItemStack par1)
    {
        return GetAmmoRemaining(par1) == ammoMax;
    }

    /// <summary>
    /// Because SetAmmunition sets itemMaxDamage to ammoMax + 1, an empty gun has itemDamage =
    /// ammoMax. For 30 rounds that is 30, still below the max of 31, so DamageItem never zeroes
    /// stackSize and the gun stays in the inventory.
    /// </summary>
    public int GetAmmoRemaining(ItemStack par1)
    {
        return par1.itemMaxDamage - par1.itemDamage - 1;
    }

    public int GetAmmoMax()
    {
        return ammoMax;
    }

    public Item GetAmmoItem()
    {
        return Item.itemsList[ammoItemID];
    }

    public int GetAmmoInInventory(EntityPlayer par1)
    {
        int i = 0;

        // Adds up stackSize across every inventory slot that holds the ammo item.
        for (int ii = 0; ii < par1.inventory.GetInventorySize(); ii++)
        {
            ItemStack stack = par1.inventory.GetItemStackInSlot(ii);

            if (stack != null && stack.itemID == ammoItemID)
                i += stack.stackSize;
        }

        return i;
    }

    /// <summary>
    /// Returns null when the stack is null, is not a gun, has no data or lacks the slot key. Stored
    /// values 0 and -1 mean an empty slot. In this file, slot 1 adjusts recoil, slot 2 adjusts
    /// range and zombie alerts, and slot 3 sets zoom and aim offset.
    /// </summary>
    public static ItemAttachment GetAttachment(ItemStack par1, int par2)
    {
        if(par1 != null && par1.GetItem() is ItemGun && par1.stackData != null &&par1.GetStackData().ContainsKey("slot" + par2))
        {
            int i = par1.GetStackData()["slot" + par2].AsInt;

            if (i != 0 && i != -1)
                return (ItemAttachment)Item.itemsList[i];
        }

        return null;
    }

    public static void SetAttachment(ItemStack par1, int par2, int par3)
    {
        // GetStackData creates the JSON data if it is missing, so setting an attachment works on a
        // fresh stack.
        if (par1.GetItem() is ItemGun)
            par1.GetStackData().Put("slot" + par2, par3);
    }

    public static void RemoveAttachment(ItemStack par1, int par2)
    {
        if(par1.GetItem() is ItemGun && par1.stackData != null && par1.GetStackData().ContainsKey("slot" + par2))
        {
            par1.GetStackData().Remove("slot" + par2);
        }
    }

    public static GunEventsHandler GetObjectHandler(EntityPlayer par1)
    {
        // Returns null when no GameObject is held, and callers then skip the shot or RPC.
        GameObject heldObject = par1.inventory.GetHeldItemStackGameObject();

        if (heldObject == null)
            return null;

        return heldObject.GetComponent<GunEventsHandler>();
    }

    public ItemGun SetAmmunition(int par1, int par2)
    {
        ammoItemID = par1;
        ammoMax = par2;
        // The extra point of max damage keeps an empty gun below DamageItem's breaking threshold;
        // see GetAmmoRemaining.
        itemMaxDamage = ammoMax + 1;

        return this;
    }

    public ItemGun SetSpreads(float par1, float par2, float par3, float par4, float par5)
    {
        spreadIncreaseFired = par1;
        spreadIncreaseMovement = par2;
        spreadDecrease = par3;
        spreadMax = par4;
        spreadMin = par5;

        return this;
    }

    public ItemGun SetBulletPhysics(float par1, float par2, float par3)
    {
        bulletDistanceMax = par1;
        bulletDistanceDropoff = par2;
        bulletDropoffRate = par3;

        return this;
    }

    public ItemGun SetAllowedAttachments(int[] par1)
    {
        // AddRange appends, so calling this more than once accumulates IDs.
        allowedAttachments.AddRange(par1);

        return this;
    }

    public ItemGun SetAimingZoomLevel(float par1)
    {
        zoomLevel = par1;

        return this;
    }

    public override bool OnLeftClicked(ItemStack par1, EntityPlayer par2)
    {
        return false;
    }

    public override bool GetHandsFollowCamera()
    {
        return true;
    }

    public bool IsAllowedAttachment(int par1)
    {
        return allowedAttachments.Contains(par1);
    }

    /// <summary>
    /// An optic in slot 3 overrides the gun's own zoomLevel.
    /// </summary>
    public float GetZoomLevel(ItemStack par1)
    {
        if (GetAttachment(par1, 3) == Item.ATTACHMENT_REDDOT)
            return 2.5f;

        if (GetAttachment(par1, 3) == Item.ATTACHMENT_ACOG)
            return 4f;

        if (GetAttachment(par1, 3) == Item.ATTACHMENT_SCOPE)
            return 3f;

        return zoomLevel;
    }

    public int GetEffectiveRange(ItemStack par1)
    {
        ItemAttachment itemAttachment = GetAttachment(par1, 2);

        // A multiplier of 0 is treated as no change. For example, a dropoff of 150 with a 1.2
        // multiplier gives 180, and the cast to int truncates any fraction.
        if (itemAttachment != null && itemAttachment.adjustEffectiveRange != 0f)
            return (int)(bulletDistanceDropoff * itemAttachment.adjustEffectiveRange);

        return (int)bulletDistanceDropoff;
    }

    public float GetRecoil(ItemStack par1)
    {
        ItemAttachment itemAttachment = GetAttachment(par1, 1);

        // As with range, a 0 adjustRecoil leaves gunRecoil unchanged.
        if (itemAttachment != null && itemAttachment.adjustRecoil != 0f)
            return gunRecoil * itemAttachment.adjustRecoil;

        return gunRecoil;
    }

    /// <summary>
    /// Per-gun vertical offsets for each optic in slot 3. Only the M4A1 has a nonzero offset
    /// without an optic; every other case falls through to zero.
    /// </summary>
    public Vector3 GetAimingAdjustment(ItemStack par1)
    {
        if (this.itemID == Item.G17.itemID)
        {
            if (GetAttachment(par1, 3) == Item.ATTACHMENT_REDDOT)
                return new Vector3(0f, -0.05f, 0f);
        }

        if (this.itemID == Item.M1911.itemID)
        {
            if (GetAttachment(par1, 3) == Item.ATTACHMENT_REDDOT)
                return new Vector3(0f, -0.04f, 0f);
        }

        if (this.itemID == Item.M4A1.itemID)
        {
            if (GetAttachment(par1, 3) == Item.ATTACHMENT_REDDOT)
                return new Vector3(0f, -0.02f, 0f);
            else if (GetAttachment(par1, 3) == Item.ATTACHMENT_ACOG)
                return new Vector3(0f, -0.0195f, 0f);
            else if (GetAttachment(par1, 3) == Item.ATTACHMENT_SCOPE)
                return new Vector3(0f, -0.0048f, 0f);
            else
                return new Vector3(0f, 0.01f, 0f);
        }

        if (this.itemID == Item.AK47.itemID)
        {
            if (GetAttachment(par1, 3) == Item.ATTACHMENT_REDDOT)
                return new Vector3(0f, -0.02f, 0f);
            else if (GetAttachment(par1, 3) == Item.ATTACHMENT_ACOG)
                return new Vector3(0f, -0.018f, 0f);
            else if (GetAttachment(par1, 3) == Item.ATTACHMENT_SCOPE)
                return new Vector3(0f, -0.004f, 0f);
        }

        if (this.itemID == Item.L96A1.itemID)
        {
            if (GetAttachment(par1, 3) == Item.ATTACHMENT_REDDOT)
                return new Vector3(0f, -0.02f, 0f);
            else if (GetAttachment(par1, 3) == Item.ATTACHMENT_ACOG)
                return new Vector3(0f, 0.008f, 0f);
            else if (GetAttachment(par1, 3) == Item.ATTACHMENT_SCOPE)
                return new Vector3(0f, 0.022f, 0f);
        }

        if (this.itemID == Item.REMINGTON700.itemID)
        {
            if (GetAttachment(par1, 3) == Item.ATTACHMENT_REDDOT)
                return new Vector3(0f, -0.008f, 0f);
            else if (GetAttachment(par1, 3) == Item.ATTACHMENT_ACOG)
                return new Vector3(0f, -0.006f, 0f);
            else if (GetAttachment(par1, 3) == Item.ATTACHMENT_SCOPE)
                return new Vector3(0f, 0.008f, 0f);
        }

        if (this.itemID == Item.UZI.itemID)
        {
            if (GetAttachment(par1, 3) == Item.ATTACHMENT_REDDOT)
                return new Vector3(0f, -0.044f, 0f);
        }

        return new Vector3(0f, 0f, 0f);
    }

    public override string GetAnimationTrigger(int par1)
    {
        // Any gunType other than "pistol" uses the rifle trigger, and the int argument is ignored.
        if (this.gunType == "pistol")
        {
            return "IsHoldingGunPistol";
        }
        else
        {
            return "IsHoldingGunRifle";
        }
    }

    public override void GetDescription(ItemStack par1, List<String> par2)
    {
        par2.Add("Damage: " + gunDamage);
        par2.Add("Ammo: " + GetAmmoRemaining(par1) + "/" + ammoMax);
        // Strips the word "Ammo" from the ammo item's display name.
        par2.Add("Ammo Type: " + GetAmmoItem().GetDisplayName().Replace("Ammo", "").Trim());
        par2.Add("Recoil: " + GetRecoil(par1));
        par2.Add("Spread: " + spreadIncreaseFired);
        // The range is shown doubled, so a dropoff of 150 displays as 300 Blocks.
        par2.Add("Effective Range: " + GetEffectiveRange(par1) * 2 + " Blocks");
    }

    public override bool AllowItemDamageDisplayed(ItemStack par1)
    {
        // The damage bar is hidden because damage here encodes ammo, not wear.
        return false;
    }
}
