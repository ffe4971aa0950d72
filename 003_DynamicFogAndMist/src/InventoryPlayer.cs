/*
 * Keeps a networked player's 20-slot item inventory and the 3D models that show the held item and
 * worn armor. Update reads hotbar and drop input on the local client only, and ticks each stored
 * item on every instance. Slot changes and drops go to the server as commands, and the server-side
 * currentSlot reaches all clients as a SyncVar. LowUpdate rebuilds the hand models and the armor
 * models, but only when the held stack or an armor slot differs from the stack cached at the last
 * rebuild. Other methods add, remove, count, drop and serialize stacks, and gun animation events
 * move the magazine between the gun and the left hand.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class InventoryPlayer : NetworkBehaviour, IInventory
{
    /// <summary>
    /// The server writes this in CmdSetCurrentSlot and the SyncVar copies it to clients. The local
    /// player also sets it directly in UpdateInput, so its own hand switches before the server's
    /// value comes back. Input keeps it in 0..4, while the command accepts any index below
    /// GetInventorySize().
    /// </summary>
    [SyncVar]
    [HideInInspector]
    public int currentSlot;
    
    /// <summary>
    /// Anchor for the third-person held model. Its first child is treated as the current model.
    /// </summary>
    public Transform objectHand;
    /// <summary>
    /// First-person hand anchor. It only gets a model for the local player.
    /// </summary>
    public Transform objectFPHand;
    /// <summary>
    /// During a reload the magazine piece is parented here, between the two
    /// OnGunAnimationRequestClip events.
    /// </summary>
    public Transform objectFPHandLeft;
    /// <summary>
    /// The stack the hand models were last built for. UpdatePlayerHand compares against it, so
    /// models are rebuilt only when the held stack changes.
    /// </summary>
    private ItemStack lastHeldStack;

    /// <summary>
    /// Fixed at 20 slots, where null means empty. Only indexes 0..4 can be selected from input.
    /// </summary>
    private ItemStack[] itemStacks = new ItemStack[20];
    private EntityPlayer player;

    /// <summary>
    /// Filled from objectFPHand on the first UpdatePlayerHand call in which it is still zero.
    /// </summary>
    private Vector3 posFPHand = Vector3.zero;

    public Transform armorLocChest;
    /// <summary>
    /// Each armorStack field holds the stack last shown at its matching armorLoc anchors, so
    /// UpdateArmor rebuilds a piece only when that InventoryPlayerArmor slot changes.
    /// </summary>
    private ItemStack armorStackChest;
    public Transform armorLocHelmet;
    private ItemStack armorStackHelmet;
    public Transform armorLocBootLeft;
    public Transform armorLocBootRight;
    private ItemStack armorStackBoots;
    public Transform armorLocHandLeft;
    public Transform armorLocHandRight;
    private ItemStack armorStackGloves;
    public Transform armorLocBackpack;
    private ItemStack armorStackBackpack;
    public Transform armorLocGun;
    private ItemStack armorStackGun;

    private Animator animator;

    /// <summary>
    /// Both components are used later without null checks, so they must be on the same GameObject.
    /// </summary>
    public void Awake()
    {
        player = GetComponent<EntityPlayer>();
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Input is read only for the owning client, but UpdateItems runs on the server and on every
    /// client copy of the player.
    /// </summary>
    public void Update()
    {
        if (isClient && isLocalPlayer)
        {
            UpdateInput();
        }
        
        UpdateItems();
    }

    /// <summary>
    /// Refreshes the visuals: the held item first, then the armor pieces.
    /// </summary>
    public void LowUpdate()
    {
        UpdatePlayerHand();
        UpdateArmor();
    }

    /// <summary>
    /// Each call clears the IsHoldingItemSwitched animator flag from the last call. If the held
    /// stack changed, it sets the flag again, removes the old models and builds new third-person
    /// and, for the local player, first-person models. The flag therefore stays true for exactly
    /// one call per switch.
    /// </summary>
    public void UpdatePlayerHand()
    {
        ItemStack stack = GetHeldItemStack();

        bool forceHold = false;

        if (posFPHand == Vector3.zero)
        {
            posFPHand = objectFPHand.localPosition;
        }

        if (animator.GetBool("IsHoldingItemSwitched"))
        {
            animator.SetBool("IsHoldingItemSwitched", false);
        }

        // This forces a rebuild even when the stacks compare equal: the damage changed since the
        // cached stack and has now reached its maximum. For example, a cached damage of 9 and a
        // current damage of 10 with a maximum of 10 sets forceHold.
        if ((lastHeldStack != null && stack != null && lastHeldStack.itemDamage != stack.itemDamage) && stack.itemDamage == stack.itemMaxDamage)
        {
            forceHold = true;
        }

        if (!ItemStack.ItemStackEqual(lastHeldStack, stack) || forceHold)
        {
            animator.SetBool("IsHoldingItemSwitched", true);
            // Any switch cancels aiming.
            player.isAiming = false;

            if (objectHand.childCount > 0)
            {
                // Destroy only takes effect at the end of the frame, so the old child still exists
                // while the new model is parented below.
                Destroy(objectHand.GetChild(0).gameObject);
            }
            if (objectFPHand.childCount > 0)
            {
                Destroy(objectFPHand.GetChild(0).gameObject);
            }

            // If the slot is now empty, the hands stay empty, but lastHeldStack is still updated
            // to null.
            if (stack != null)
            {
                Item item = stack.GetItem();
                
                GameObject obj = item.GetGameObject();
                // The third-person model turns off all of its variant children and then turns on
                // only the one named Held. The item model must contain a child with that name.
                obj.transform.SetParent(objectHand);
                obj.transform.position = objectHand.position;
                for (int i = 0; i < obj.transform.childCount; i++)
                {
                    obj.transform.GetChild(i).gameObject.SetActive(false);
                }
                obj.transform.rotation = Quaternion.Euler(Vector3.zero);
                obj.transform.localRotation = Quaternion.Euler(Vector3.zero);

                Transform t = obj.transform.Find("Held");
                t.gameObject.SetActive(true);

                t.position = obj.transform.position;
                t.rotation = Quaternion.Euler(Vector3.zero);
                t.localRotation = Quaternion.Euler(Vector3.zero);

                if (item is ItemGun)
                {
                    // The magazine is visible only while GetAmmoRemaining is above zero. An empty
                    // gun is shown without it.
                    Transform t2 = t.Find("Magazine");

                    if (t2 != null)
                    {
                        t2.gameObject.SetActive(false);

                        if (((ItemGun)item).GetAmmoRemaining(stack) > 0)
                        {
                            t2.gameObject.SetActive(true);
                        }
                    }

                    Transform t3 = t.Find("Attachments");

                    if (t3 != null)
                    {
                        // Attachment slots 1 to 3 map to children named Slot 1 to Slot 3. A filled
                        // slot replaces any existing child, and an empty slot clears it. A Slot
                        // child that is missing is simply skipped.
                        ItemAttachment s1 = ItemGun.GetAttachment(stack, 1);
                        Transform t31 = t3.Find("Slot 1");

                        if (t31 != null)
                        {
                            if (s1 != null)
                            {
                                if (t31.childCount > 0)
                                {
                                    Destroy(t31.GetChild(0).gameObject);
                                }

                                GameObject o1 = s1.GetGameObject();
                                o1.transform.SetParent(t31);
                                o1.transform.position = t31.position;
                                o1.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                                o1.transform.Find("Attached").gameObject.SetActive(true);
                            }
                            else
                            {
                                if (t31.childCount > 0)
                                {
                                    Destroy(t31.GetChild(0).gameObject);
                                }
                            }
                        }

                        ItemAttachment s2 = ItemGun.GetAttachment(stack, 2);
                        Transform t32 = t3.Find("Slot 2");

                        if (t32 != null)
                        {
                            if (s2 != null)
                            {
                                if (t32.childCount > 0)
                                {
                                    Destroy(t32.GetChild(0).gameObject);
                                }

                                GameObject o2 = s2.GetGameObject();
                                o2.transform.SetParent(t32);
                                o2.transform.position = t32.position;
                                o2.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                                o2.transform.Find("Attached").gameObject.SetActive(true);
                            }
                            else
                            {
                                if (t32.childCount > 0)
                                {
                                    Destroy(t32.GetChild(0).gameObject);
                                }
                            }
                        }

                        ItemAttachment s3 = ItemGun.GetAttachment(stack, 3);
                        Transform t33 = t3.Find("Slot 3");

                        if (t33 != null)
                        {
                            if (s3 != null)
                            {
                                if (t33.childCount > 0)
                                {
                                    Destroy(t33.GetChild(0).gameObject);
                                }

                                GameObject o3 = s3.GetGameObject();
                                o3.transform.SetParent(t33);
                                o3.transform.position = t33.position;
                                o3.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                                o3.transform.Find("Attached").gameObject.SetActive(true);
                            }
                            else
                            {
                                if (t33.childCount > 0)
                                {
                                    Destroy(t33.GetChild(0).gameObject);
                                }
                            }
                        }
                    }
                }

                // Only the owning player sees the first-person model, so remote copies build just
                // the third-person one.
                if (isLocalPlayer)
                {
                    GameObject oFPS = item.GetGameObject();
                    oFPS.transform.SetParent(objectFPHand);
                    oFPS.transform.position = objectFPHand.position;
                    oFPS.transform.rotation = Quaternion.Euler(Vector3.zero);
                    oFPS.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    for (int i = 0; i < oFPS.transform.childCount; i++)
                    {
                        oFPS.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    // Unlike the third-person path, the first-person variant is taken by child
                    // index 0 rather than by name.
                    Transform t4 = oFPS.transform.GetChild(0);
                    t4.gameObject.SetActive(true);
                    
                    t4.position = oFPS.transform.position;
                    t4.rotation = Quaternion.Euler(Vector3.zero);
                    t4.localRotation = Quaternion.Euler(Vector3.zero);

                    // Putting the model on the FP Arm layer separates it from the third-person
                    // model at render time.
                    GameObjectUtil.SetLayerRecursively(oFPS, LayerMask.NameToLayer("FP Arm"));

                    if (item is ItemGun)
                    {
                        Vector3 v = ((ItemGun)item).GetAimingAdjustment(stack);

                        // Adds the gun's aiming offset to the hand anchor position, replacing the
                        // zero offset set above.
                        oFPS.transform.position = objectFPHand.position + v;
                        if (objectFPHandLeft.childCount > 0)
                        {
                            // Drops any magazine left in the left hand from an unfinished reload
                            // before the new gun is set up.
                            Destroy(objectFPHandLeft.GetChild(0).gameObject);
                        }

                        Transform t5 = t4.Find("Magazine");

                        if (t5 != null)
                        {
                            bool hasAmmo = false;

                            if (((ItemGun)item).GetAmmoRemaining(stack) > 0)
                            {
                                hasAmmo = true;
                            }

                            if (hasAmmo)
                            {
                                // The active state is changed only when it differs from what the
                                // ammo count calls for.
                                if (!t5.gameObject.activeSelf)
                                {
                                    t5.gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                if (t5.gameObject.activeSelf)
                                {
                                    t5.gameObject.SetActive(false);
                                }
                            }
                        }

                        // Attachments on the first-person gun go through SetGunAttachments, which
                        // also puts them on layer 13.
                        SetGunAttachments(t4, stack);

                        GunEventsHandler script = oFPS.GetComponent<GunEventsHandler>();

                        if (script != null)
                        {
                            // Scopes are enabled only when the model has a GunEventsHandler
                            // component.
                            script.SetScopesActive(true);
                        }
                    }
                }
            }

            // Stored only inside the change branch, so the next call compares against the stack
            // that was actually built.
            lastHeldStack = stack;
        }
    }

    /// <summary>
    /// Reads InventoryPlayerArmor slots 0..5 as helmet, chest, gloves, boots, backpack and
    /// back-mounted gun. Each part is rebuilt only when its slot no longer matches the cached
    /// stack, and an empty slot just removes the old model.
    /// </summary>
    public void UpdateArmor()
    {
        InventoryPlayerArmor script = GetComponent<InventoryPlayerArmor>();

        ItemStack stack1 = script.GetItemStackInSlot(0);
        ItemStack stack2 = script.GetItemStackInSlot(1);
        ItemStack stack3 = script.GetItemStackInSlot(2);
        ItemStack stack4 = script.GetItemStackInSlot(3);
        ItemStack stack5 = script.GetItemStackInSlot(4);
        ItemStack stack6 = script.GetItemStackInSlot(5);

        if (!ItemStack.ItemStackEqual(armorStackHelmet, stack1))
        {
            if (armorLocHelmet.childCount > 0)
            {
                Destroy(armorLocHelmet.GetChild(0).gameObject);
            }

            if (stack1 != null)
            {
                SetArmorPiece(armorLocHelmet, stack1);
            }

            armorStackHelmet = stack1;
        }

        if (!ItemStack.ItemStackEqual(armorStackChest, stack2))
        {
            if (armorLocChest.childCount > 0)
            {
                Destroy(armorLocChest.GetChild(0).gameObject);
            }

            if (stack2 != null)
            {
                SetArmorPiece(armorLocChest, stack2);
            }

            armorStackChest = stack2;
        }

        if (!ItemStack.ItemStackEqual(armorStackGloves, stack3))
        {
            if (armorLocHandLeft.childCount > 0)
            {
                Destroy(armorLocHandLeft.GetChild(0).gameObject);
            }
            if (armorLocHandRight.childCount > 0)
            {
                Destroy(armorLocHandRight.GetChild(0).gameObject);
            }

            // One glove stack fills both hands. The right-hand copy is mirrored through the
            // three-argument SetArmorPiece.
            if (stack3 != null)
            {
                SetArmorPiece(armorLocHandLeft, stack3);
                SetArmorPiece(armorLocHandRight, stack3, true);
            }

            armorStackGloves = stack3;
        }

        if (!ItemStack.ItemStackEqual(armorStackBoots, stack4))
        {
            if (armorLocBootLeft.childCount > 0)
            {
                Destroy(armorLocBootLeft.GetChild(0).gameObject);
            }
            if (armorLocBootRight.childCount > 0)
            {
                Destroy(armorLocBootRight.GetChild(0).gameObject);
            }

            // Both boots come from one stack. Neither copy is mirrored.
            if (stack4 != null)
            {
                SetArmorPiece(armorLocBootLeft, stack4);
                SetArmorPiece(armorLocBootRight, stack4);
            }

            armorStackBoots = stack4;
        }

        if (!ItemStack.ItemStackEqual(armorStackBackpack, stack5))
        {
            if (armorLocBackpack.childCount > 0)
            {
                Destroy(armorLocBackpack.GetChild(0).gameObject);
            }

            if (stack5 != null)
            {
                // The backpack uses its child named Armor, not the child index used by
                // SetArmorPiece.
                GameObject obj = stack5.GetItem().GetGameObject();
                obj.transform.SetParent(armorLocBackpack);
                obj.transform.position = armorLocBackpack.position;
                obj.transform.rotation = Quaternion.Euler(Vector3.zero);
                obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                
                for (int i = 0; i < obj.transform.childCount; i++)
                {
                    obj.transform.GetChild(i).gameObject.SetActive(false);
                }
                Transform t = obj.transform.Find("Armor");
                t.gameObject.SetActive(true);

                t.position = obj.transform.position;
                t.rotation = Quaternion.Euler(Vector3.zero);
                t.localRotation = Quaternion.Euler(Vector3.zero);
            }

            armorStackBackpack = stack5;
        }

        if (!ItemStack.ItemStackEqual(armorStackGun, stack6))
        {
            if (armorLocGun.childCount > 0)
            {
                Destroy(armorLocGun.GetChild(0).gameObject);
            }

            if (stack6 != null)
            {
                GameObject obj = stack6.GetItem().GetGameObject();
                obj.transform.SetParent(armorLocGun);
                obj.transform.position = armorLocGun.position;
                obj.transform.rotation = Quaternion.Euler(Vector3.zero);
                obj.transform.localRotation = Quaternion.Euler(Vector3.zero);

                for (int i = 0; i < obj.transform.childCount; i++)
                {
                    obj.transform.GetChild(i).gameObject.SetActive(false);
                }
                Transform t = obj.transform.Find("Armor");
                t.gameObject.SetActive(true);

                // Attachments are set to layer 13 first. The next line then moves the whole Armor
                // subtree, attachments included, to layer 0, so the back-mounted gun ends on layer
                // 0 throughout.
                SetGunAttachments(t, stack6);

                GameObjectUtil.SetLayerRecursively(t.gameObject, 0);
            }

            armorStackGun = stack6;
        }
    }

    /// <summary>
    /// par1 is a gun model variant and par2 supplies the attachments. It does nothing when par1 has
    /// no Attachments child. Otherwise it fills or clears each of Slot 1 to Slot 3 in the same way
    /// as the third-person code in UpdatePlayerHand, and also moves each new attachment to layer
    /// 13.
    /// </summary>
    public void SetGunAttachments(Transform par1, ItemStack par2)
    {
        Transform t3 = par1.Find("Attachments");

        if (t3 != null)
        {
            ItemAttachment s1 = ItemGun.GetAttachment(par2, 1);
            Transform t31 = t3.Find("Slot 1");

            if (t31 != null)
            {
                if (s1 != null)
                {
                    if (t31.childCount > 0)
                    {
                        Destroy(t31.GetChild(0).gameObject);
                    }

                    GameObject o1 = s1.GetGameObject();
                    o1.transform.SetParent(t31);
                    o1.transform.position = t31.position;
                    o1.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                    o1.transform.Find("Attached").gameObject.SetActive(true);
                
                    // The layer is set on the Attached child of the attachment and on everything
                    // beneath it.
                    GameObjectUtil.SetLayerRecursively(o1.transform.Find("Attached").gameObject, 13);
                }
                else
                {
                    if (t31.childCount > 0)
                    {
                        Destroy(t31.GetChild(0).gameObject);
                    }
                }
            }

            ItemAttachment s2 = ItemGun.GetAttachment(par2, 2);
            Transform t32 = t3.Find("Slot 2");

            if (t32 != null)
            {
                if (s2 != null)
                {
                    if (t32.childCount > 0)
                    {
                        Destroy(t32.GetChild(0).gameObject);
                    }

                    GameObject o2 = s2.GetGameObject();
                    o2.transform.SetParent(t32);
                    o2.transform.position = t32.position;
                    o2.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                    o2.transform.Find("Attached").gameObject.SetActive(true);

                    GameObjectUtil.SetLayerRecursively(o2.transform.Find("Attached").gameObject, 13);
                }
                else
                {
                    if (t32.childCount > 0)
                    {
                        Destroy(t32.GetChild(0).gameObject);
                    }
                }
            }

            ItemAttachment s3 = ItemGun.GetAttachment(par2, 3);
            Transform t33 = t3.Find("Slot 3");

            if (t33 != null)
            {
                if (s3 != null)
                {
                    if (t33.childCount > 0)
                    {
                        Destroy(t33.GetChild(0).gameObject);
                    }

                    GameObject o3 = s3.GetGameObject();
                    o3.transform.SetParent(t33);
                    o3.transform.position = t33.position;
                    o3.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                    o3.transform.Find("Attached").gameObject.SetActive(true);

                    GameObjectUtil.SetLayerRecursively(o3.transform.Find("Attached").gameObject, 13);
                }
                else
                {
                    if (t33.childCount > 0)
                    {
                        Destroy(t33.GetChild(0).gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places an armor model without mirroring.
    /// </summary>
    private void SetArmorPiece(Transform par1, ItemStack par2)
    {
        SetArmorPiece(par1, par2, false);
    }

    /// <summary>
    /// Parents a new model for par2 at anchor par1 and zeroes its rotation. It then shows only
    /// child index 3, so armor models must have at least four children.
    /// </summary>
    private void SetArmorPiece(Transform par1, ItemStack par2, bool par3)
    {
        GameObject obj = par2.GetItem().GetGameObject();
        obj.transform.SetParent(par1);
        obj.transform.position = par1.position;
        obj.transform.rotation = Quaternion.Euler(Vector3.zero);
        obj.transform.localRotation = Quaternion.Euler(Vector3.zero);

        if (par3)
        {
            // Negating the x scale turns a left-side model into a right-side one, as done for the
            // right glove.
            obj.transform.localScale = new Vector3(-obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
        }

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            obj.transform.GetChild(i).gameObject.SetActive(false);
        }
        Transform t = obj.transform.GetChild(3);
        t.gameObject.SetActive(true);

        t.position = obj.transform.position;
        t.rotation = Quaternion.Euler(Vector3.zero);
        t.localRotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// Called with 0 when the magazine comes out: the magazine's first child moves from the
    /// first-person gun into the left hand. Any other value puts the piece held in the left hand
    /// back under Magazine at zero local offset. The second case expects a piece already in the
    /// left hand from an earlier 0 call.
    /// </summary>
    public void OnGunAnimationRequestClip(int par1)
    {
        Transform t = objectFPHand.GetChild(0);

        if (par1 == 0)
        {
            if (objectFPHandLeft.childCount > 0)
            {
                // Clears any leftover piece so the left hand holds only this magazine.
                Destroy(objectFPHandLeft.GetChild(0).gameObject);
            }

            if (t != null)
            {
                if (t.GetChild(0).Find("Magazine") != null)
                {
                    Transform t2 = t.GetChild(0).Find("Magazine").GetChild(0);
                    // SetParent keeps the world position, so the magazine stays where it was and
                    // then follows the hand.
                    t2.SetParent(objectFPHandLeft);
                }
            }
        }
        else
        {
            if (t != null)
            {
                Item item = GetHeldItemStack().GetItem();

                if (item is ItemGun && t.GetChild(0).Find("Magazine") != null)
                {
                    Transform t2 = objectFPHandLeft.GetChild(0);
                    t2.SetParent(t.GetChild(0).Find("Magazine"));
                    // Zeroing the local position snaps the magazine back into its seat, however
                    // far the hand moved it.
                    t2.localPosition = Vector3.zero;
                }
            }

            // SetParent above already removed the moved piece from the left hand, so this destroys
            // only what is still left there.
            if (objectFPHandLeft.childCount > 0)
            {
                Destroy(objectFPHandLeft.GetChild(0).gameObject);
            }
        }
    }

    /// <summary>
    /// Forwards an animation event's audio name to the gun's GunEventsHandler. It is ignored when
    /// no handler is found for the player.
    /// </summary>
    public void OnGunAnimationPlayAudio(string par1)
    {
        GunEventsHandler script = ItemGun.GetObjectHandler(player);

        if (script != null)
        {
            script.PlayAudio(par1);
        }
    }

    /// <summary>
    /// Does nothing while a GUI is open, so scrolling and number keys there don't change the slot.
    /// </summary>
    public void UpdateInput()
    {
        if (GUIManager.Instance() != null && GUIManager.Instance().IsGUIOpen())
        {
            return;
        }

        //Scroll Inventory Slot
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            // Scrolling down moves to the next slot and wraps 4 to 0. Scrolling up moves back and
            // wraps 0 to 4.
            currentSlot++;

            if (currentSlot > 4)
            {
                currentSlot = 0;
            }
            // The slot is set locally first and then sent, so the local hand updates without
            // waiting for the SyncVar.
            CmdSetCurrentSlot(currentSlot);
        }
        else if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            currentSlot--;

            if (currentSlot < 0)
            {
                currentSlot = 4;
            }
            CmdSetCurrentSlot(currentSlot);
        }

        //Select Directly Inventory Slot
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            // Keys 1 to 5 select slots 0 to 4 directly.
            CmdSetCurrentSlot(0);
            currentSlot = 0;
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            CmdSetCurrentSlot(1);
            currentSlot = 1;
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            CmdSetCurrentSlot(2);
            currentSlot = 2;
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            CmdSetCurrentSlot(3);
            currentSlot = 3;
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            CmdSetCurrentSlot(4);
            currentSlot = 4;
        }

        //Drop Item
        if (Input.GetButtonDown("Drop Items"))
        {
            // Drops the whole stack in the current slot, through the server.
            CmdDropStack(currentSlot);
        }
    }

    /// <summary>
    /// Runs on the server. The SyncVar then carries the new value to every client.
    /// </summary>
    [Command]
    public void CmdSetCurrentSlot(int par1)
    {
        // Out-of-range requests are ignored and the old slot is kept.
        if (par1 < 0 || par1 >= GetInventorySize())
        {
            return;
        }

        currentSlot = par1;
    }

    /// <summary>
    /// Runs on the server. An empty slot is handled too: DropItemStack skips null and the slot is
    /// cleared again.
    /// </summary>
    [Command]
    public void CmdDropStack(int par1)
    {
        if (par1 < 0 || par1 >= GetInventorySize())
        {
            return;
        }

        ItemStack stack = GetItemStackInSlot(par1);
        // The dropped entity is built from a CopyStack of the stack before the slot is emptied.
        DropItemStack(stack);
        SetItemStackInSlot(null, par1);
    }

    /// <summary>
    /// Unlike GetItemStackInSlot there is no range check, so par2 must be in 0..19 or the array
    /// access throws.
    /// </summary>
    public void SetItemStackInSlot(ItemStack par1, int par2)
    {
        itemStacks[par2] = par1;
    }

    /// <summary>
    /// Subtracts par2 items from slot par1 and empties the slot once the size reaches zero or less.
    /// For example, removing 5 from a stack of 3 leaves -2, and the slot is cleared. A null slot is
    /// left unchanged.
    /// </summary>
    public void DecreaseItemStackInSlot(int par1, int par2)
    {
        ItemStack stack = itemStacks[par1];

        if (stack != null)
        {
            stack.stackSize -= par2;

            if (stack.stackSize <= 0)
            {
                itemStacks[par1] = null;
            }
        }
    }

    /// <summary>
    /// An index out of range returns null, the same as an empty slot.
    /// </summary>
    public ItemStack GetItemStackInSlot(int par1)
    {
        if (par1 >= 0 && par1 < GetInventorySize())
        {
            return itemStacks[par1];
        }

        return null;
    }

    public int GetInventorySize()
    {
        return itemStacks.Length;
    }
    
    /// <summary>
    /// Will remove any ItemStacks that have zero or less quantity
    /// </summary>
    public void CheckInventoryForBadStacks()
    {
        // Clearing these makes their slots count as free in CanAddItemStack, AddItemStack and
        // IsFull.
        for (int i = 0; i < itemStacks.Length; i++)
        {
            ItemStack stack = itemStacks[i];

            if (stack != null)
            {
                //If the ItemStack's total quantity is zero or less, we remove it from the inventory
                if (stack.stackSize <= 0)
                {
                    itemStacks[i] = null;
                }
            }
        }
    }

    /// <summary>
    /// Lets each stored item run its own per-frame logic with its stack and the owning player.
    /// </summary>
    public void UpdateItems()
    {
        for (int i = 0; i < itemStacks.Length; i++)
        {
            ItemStack stack = itemStacks[i];

            if (stack != null)
            {
                stack.GetItem().OnUpdate(stack, player);
            }
        }
    }

    /// <summary>
    /// Checks to see if we have enough room in our inventory for the given ItemStack
    /// </summary>
    public bool CanAddItemStack(ItemStack par1)
    {
        //Make sure there are no zero quantity stacks and bad data
        CheckInventoryForBadStacks();

        // This is a dry run of AddItemStack's placement that changes no slot apart from the
        // cleanup above. size tracks how many incoming items still need room.
        int limit = par1.GetStackLimit();
        int size = par1.stackSize;

        //First, check for where we can just increment the itemStack since there's enough room
        for (int i = 0; i < itemStacks.Length; i++)
        {
            ItemStack stack = itemStacks[i];
            
            if (stack != null)
            {
                //Check to see if the slot has the same itemID and stackLimit has not been reached
                if (stack.itemID == par1.itemID && stack.stackSize < limit)
                {
                    // The room left in a matching stack counts against size. For example, with a
                    // limit of 10, a slot holding 7 and 15 incoming, size drops to 12.
                    int amt = limit - stack.stackSize;
                    size -= amt;

                    if (size <= 0)
                    {
                        return true;
                    }
                }
            }
        }

        //Since we couldn't just increment, we then check if we can fill in an empty slot
        for (int i = 0; i < itemStacks.Length; i++)
        {
            ItemStack stack = itemStacks[i];

            if (stack == null)
            {
                // Each empty slot takes up to one full stack. Continuing the example, the first
                // empty slot brings size to 2 and the second to 0, so the result is true.
                if (size > limit)
                {
                    size -= limit;
                }
                else
                {
                    size = 0;
                }
                
                if (size == 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Attempts to add the given ItemStack to our inventory
    /// </summary>
    public bool AddItemStack(ItemStack par1)
    {
        //First check to see if there's enough room in the inventory
        if (!CanAddItemStack(par1))
        {
            return false;
        }

        // Fills matching partial stacks first, then empty slots, in slot order, and changes par1's
        // stackSize along the way.
        int limit = par1.GetStackLimit();

        //Check to see if the can increment any ItemStacks of the same type
        for (int i = 0; i < itemStacks.Length; i++)
        {
            ItemStack stack = itemStacks[i];

            if (stack != null)
            {
                //Check to see if the slot has the same itemID and stackLimit has not been reached
                if (stack.itemID == par1.itemID && stack.stackSize < limit)
                {
                    //Get the difference between our current stack size and the declared stack limit
                    int amt = limit - stack.stackSize;

                    //Increment the stack already in inventory
                    stack.stackSize += par1.stackSize;

                    //Decrement the new stack size
                    par1.stackSize -= amt;

                    //Sanity check to make sure the slot's stack size is reset to exactly the size limit of the ItemStack
                    if (stack.stackSize > limit)
                    {
                        stack.stackSize = limit;
                    }

                    //If the new ItemStack size remains zero then we incremented all of the stack's quanity
                    if (par1.stackSize <= 0)
                    {
                        return true;
                    }
                }
            }
        }

        //If these is still a remaining stack size left then we need to figure out where to put it in the inventory
        int left = par1.stackSize;

        // left starts from par1's reduced size. This pass does not write par1.stackSize back, so
        // after the call par1 still shows the amount left after the first pass.
        for (int i = 0; i < itemStacks.Length; i++)
        {
            ItemStack stack = itemStacks[i];

            if (stack == null)
            {
                // Each empty slot receives its own CopyStack holding at most limit items. In the
                // example, the remaining 12 become stacks of 10 and 2.
                ItemStack tempStack = par1.CopyStack();

                if (left > limit)
                {
                    left -= limit;
                    tempStack.stackSize = limit;
                }
                else
                {
                    tempStack.stackSize = left;
                    left = 0;
                }

                itemStacks[i] = tempStack;

                if (left == 0)
                {
                    return true;
                }
            }
        }

        //It is impossible to get here because of the check CanAddItemStack so either return true or false
        return true;
    }

    /// <summary>
    /// Removes the current held item
    /// </summary>
    public void RemoveHeldItem()
    {
        if (GetHeldItemStack() != null)
        {
            // Empties the current slot whatever its stack size.
            SetItemStackInSlot(null, currentSlot);

            //Make sure there are no zero quantity stacks and bad data
            CheckInventoryForBadStacks();
        }
    }

    /// <summary>
    /// Removes an amount of specific item from the inventory 
    /// </summary>
    public void RemoveItemAmount(int par1, int par2)
    {
        // par1 is an item ID and par2 an amount. Items are taken one at a time from matching
        // stacks in slot order. For example, stacks of 4 and 6 with 7 removed end at 0 and 3. If
        // fewer items exist than asked for, everything available is removed and nothing reports
        // the shortfall.
        int left = par2;

        for (int i = 0; i < itemStacks.Length; i++)
        {
            ItemStack stack = itemStacks[i];

            if (stack != null)
            {
                if (stack.itemID == par1)
                {
                    if (stack.stackSize > 0)
                    {
                        while (left > 0 && stack.stackSize > 0)
                        {
                            // Stacks brought to zero stay in their slots until
                            // CheckInventoryForBadStacks runs.
                            stack.stackSize--;
                            left--;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Attempts to drop an ItemStack into the world near at the holder location
    /// </summary>
    public void DropItemStack(ItemStack par1)
    {
        //If there is a transform attached we allow this, otherwise we don't drop the item stack
        if (transform != null)
        {
            DropItemStack(par1, transform.position);
        }
    }

    /// <summary>
    /// Attempts to drop an ItemStack into the world near at the given vector's location 
    /// </summary>
    public void DropItemStack(ItemStack par1, Vector3 par2)
    {
        // Only the server creates and spawns the entity. On clients, and for a null stack, the
        // call does nothing.
        if (isServer)
        {
            if (par1 != null)
            {
                EntityItem entityItem = EntityItem.CreateEntityItem(par1.CopyStack(), par2);

                float f = 0.25f;
                // Scatters the drop by up to 0.25 units on x and z, so several drops at one spot
                // don't overlap exactly.
                entityItem.transform.position += new Vector3(Random.Range(-f, f), 0f, Random.Range(-f, f));

                // The entity is spawned on the network so that every client sees it.
                NetworkServer.Spawn(entityItem.gameObject);
            }
        }
    }

    /// <summary>
    /// Drops the currently held ItemStack
    /// </summary>
    public void DropItemStackHeld()
    {
        if (GetHeldItemStack() != null)
        {
            // On a client the spawn is skipped in DropItemStack, but the slot is still cleared
            // locally.
            DropItemStack(GetHeldItemStack());
            SetItemStackInSlot(null, currentSlot);
        }
    }

    /// <summary>
    /// Gets the currently held ItemStack in our inventory
    /// </summary>
    public ItemStack GetHeldItemStack()
    {
        // Indexes the array directly, so it depends on currentSlot staying within 0..19.
        return itemStacks[currentSlot];
    }

    /// <summary>
    /// Get the game object of the ItemStack model the inventory holder is holding
    /// </summary>
    public GameObject GetHeldItemStackGameObject()
    {
        // For the local player, returns the third-person or first-person model depending on the
        // camera mode. Other players only have third-person models. Returns null when nothing is
        // held or no model has been built.
        if (GetHeldItemStack() != null)
        {
            if (isLocalPlayer)
            {
                if (objectHand.childCount > 0 && !ClientCamera.Instance().IsFirstPerson())
                {
                    return objectHand.GetChild(0).gameObject;
                }
                else if (objectFPHand.childCount > 0 && ClientCamera.Instance().IsFirstPerson())
                {
                    return objectFPHand.GetChild(0).gameObject;
                }
            }
            else
            {
                if (objectHand.childCount > 0)
                {
                    return objectHand.GetChild(0).gameObject;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// How many of a specific item in the inventory?
    /// </summary>
    public int CountItem(int par1)
    {
        // Adds up the stack sizes of every slot whose itemID matches par1.
        int count = 0;

        for (int i = 0; i < itemStacks.Length; i++)
        {
            ItemStack stack = itemStacks[i];

            if (stack != null)
            {
                if (stack.itemID == par1)
                {
                    count += stack.stackSize;
                }
            }
        }

        return count;
    }

    /// <summary>
    /// Writes invSlots and curSlot, and adds slotN keys only for filled slots, so a missing key
    /// means an empty slot.
    /// </summary>
    public void SaveToJSON(JSONObject par1)
    {
        par1.Put("invSlots", GetInventorySize());
        par1.Put("curSlot", currentSlot);

        for (int i = 0; i < GetInventorySize(); i++)
        {
            ItemStack stack = GetItemStackInSlot(i);

            if (stack != null)
            {
                JSONObject json = new JSONObject();
                stack.SaveToJSON(json);

                par1.Add("slot" + i, json);
            }
        }
    }

    public void LoadFromJSON(JSONObject par1)
    {
        // Data without invSlots is ignored and the inventory stays as it is.
        if (par1 != null && par1.ContainsKey("invSlots"))
        {
            int stackAmt = par1["invSlots"];
            // The stored slot is assigned directly, without the range check CmdSetCurrentSlot
            // uses.
            currentSlot = par1["curSlot"].AsInt;

            // The loop runs over the saved slot count, which must not exceed the 20-slot array.
            for (int i = 0; i < stackAmt; i++)
            {
                ItemStack stack = null;

                if (par1.ContainsKey("slot" + i))
                {
                    JSONObject json = (JSONObject)par1["slot" + i];
                    stack = ItemStack.FromJSON(json);
                }

                // Slots with no saved key are set to null, so stacks held before loading are
                // cleared.
                SetItemStackInSlot(stack, i);
            }
        }
    }

    /// <summary>
    /// Checks if the inventory is full or not
    /// </summary>
    public bool IsFull()
    {
        // Returns false as soon as any slot is null. A stack of size zero still counts as filling
        // its slot unless CheckInventoryForBadStacks has run first.
        foreach (ItemStack stack in itemStacks)
        {
            if (stack == null)
            {
                return false;
            }
        }

        return true;
    }
}
