/*
 * Keeps a networked list of ContainerSlot views over IInventory slots, each with a cached copy of
 * its stack and a containerID, plus a stack held on the cursor (mouseStack). Clicks and drops run
 * on the local client at once and are repeated on the server through Commands. The server's
 * LowUpdate compares every slot's real inventory stack with its cached copy and sends only changed
 * slots. Hotbar indexes 0 to 4 of InventoryPlayer and all armor slots are broadcast to every
 * client, while other slots go only to the owner. Subclasses fill the slots in InitSlots and react
 * to slot changes through the virtual hooks.
 */
using EConsole;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;



public class Container : NetworkBehaviour
{
    /// <summary>
    /// Stack held on the cursor, or null when nothing is held; client and server each change their
    /// own copy through OnSlotClicked and DropMouseItemStack.
    /// </summary>
    [HideInInspector]
    public ItemStack mouseStack;

    [HideInInspector]
    public List<ContainerSlot> slots = new List<ContainerSlot>();

    public bool requestRequiredSlots;

    /// <summary>
    /// Builds the slot list at object creation, so a subclass's InitSlots override has run before
    /// any LowUpdate or click.
    /// </summary>
    public void Awake()
    {
        InitSlots();
    }

    public virtual void InitSlots()
    {

    }

	public void AddSlot(ContainerSlot par1)
	{
		this.slots.Add(par1);
	}

    /// <summary>
    /// Server-side sync pass: reads each slot's current inventory stack and hands it to
    /// NotifySlotWithContents with no connection, so visible slots are broadcast and the rest go to
    /// the owner.
    /// </summary>
    public virtual void LowUpdate()
    {
        if (isServer)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                ContainerSlot slot = slots[i];
                IInventory theInventory = slot.theInventory;
                ItemStack itemStack = theInventory.GetItemStackInSlot(slot.inventoryIndex);

                // A stack that has been used up to zero or fewer items is cleared from the
                // inventory itself, so clients see an empty slot rather than a zero count.
                if (itemStack != null && itemStack.stackSize <= 0)
                {
                    theInventory.SetItemStackInSlot(null, slot.inventoryIndex);
                    itemStack = null;
                }

                NotifySlotWithContents(slot, theInventory, itemStack, null);
            }
            requestRequiredSlots = false;
        }
    }

    /// <summary>
    /// par4 picks the receiver: when it is non-null, the update goes only to that connection, even
    /// for visible slots; otherwise visible slots go to all clients and the rest to
    /// connectionToClient.
    /// </summary>
    public void NotifySlotWithContents(ContainerSlot par1, IInventory par2, ItemStack par3, NetworkConnection par4)
    {
        // Visible slots are hotbar indexes 0 to 4 of InventoryPlayer and every armor slot, which
        // other players can see.
        bool isVisibleSlot = (par2 is InventoryPlayer && par1.inventoryIndex < 5) || par2 is InventoryPlayerArmor;

        // Nothing is sent when the cached content already matches; PutStack at the end refreshes
        // the cache, so an unchanged slot costs no traffic on later passes.
        if (!par1.CheckContent(par3))
        {
            if (isVisibleSlot && par4 == null)
            {
                if (par3 == null)
                {
                    // An itemID of 0 with empty strings stands for an empty slot;
                    // UpdateSlotContentClient reads it that way.
                    RpcUpdateSlotContent(par1.containerID, 0, 0, 0, string.Empty, string.Empty);
                }
                else
                {
                    // stackData goes over the wire as JSON text and is parsed again on the client.
                    RpcUpdateSlotContent(par1.containerID, par3.itemID, par3.stackSize, par3.itemDamage, par3.stackUUID, par3.stackData != null ? par3.stackData.ToString() : string.Empty);
                }
            }
            else
            {
                NetworkConnection netConnection = par4 ?? base.connectionToClient;

                if (par3 == null)
                {
                    this.TargetUpdateSlotContent(netConnection, par1.containerID, 0, 0, 0, string.Empty, string.Empty);
                }
                else
                {
                    this.TargetUpdateSlotContent(netConnection, par1.containerID, par3.itemID, par3.stackSize, par3.itemDamage, par3.stackUUID, par3.stackData != null ? par3.stackData.ToString() : string.Empty);
                }                
            }

            par1.PutStack(par3);
        }
    }

    /// <summary>
    /// Sends the visible slots to one connection, for a client that has just begun to observe this
    /// object; it only does anything on a dedicated server.
    /// </summary>
    public void SendRequiredSlotsToClientConnection(NetworkConnection par1)
    {
        if (isServer && !isClient)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                ContainerSlot slot = slots[i];
                IInventory theInventory = slot.theInventory;
                if ((theInventory is InventoryPlayer && slot.inventoryIndex < 5) || theInventory is InventoryPlayerArmor)
                {
                    ItemStack itemStack = theInventory.GetItemStackInSlot(slot.inventoryIndex);
                    NotifySlotWithContents(slot, theInventory, itemStack, par1);
                }
            }
        }
    }

    [TargetRpc]
    public void TargetUpdateSlotContent(NetworkConnection con, int par1, int par3, int par4, int par5, string par6, string par7)
    {
        UpdateSlotContentClient(par1, par3, par4, par5, par6, par7);
    }

    [ClientRpc]
    public void RpcUpdateSlotContent(int par1, int par3, int par4, int par5, string par6, string par7)
    {
        UpdateSlotContentClient(par1, par3, par4, par5, par6, par7);
    }

    /// <summary>
    /// Client end of both RPCs: rebuilds an ItemStack from the primitive fields and stores it in
    /// the slot's cache.
    /// </summary>
    public void UpdateSlotContentClient(int par1, int par2, int par3, int par4, string par5, string par6)
    {
        // Skipped on a host, whose slots already hold the server's own stacks.
        if (isClient && !isServer)
        {
            ContainerSlot containerSlot = GetContainerSlot(par1);

            if (par2 != 0)
            {
                ItemStack itemstack = new ItemStack(par2, par3);
                itemstack.itemDamage = par4;
                itemstack.stackUUID = par5;
                // An empty data string means the stack has no stackData, so it is set to null
                // instead of parsing.
                if (par6.Length > 0)
                {
                    itemstack.stackData = (JSONObject)JSONNode.Parse(par6);
                }
                else
                {
                    itemstack.stackData = null;
                }

                // The hook fires only when the received stack differs from what the client already
                // shows, so repeated identical updates do not retrigger subclass logic.
                if (!containerSlot.CheckContent(itemstack))
                {
                    containerSlot.PutStack(itemstack);
                    this.OnSlotUpdatedWithNewItemStack(containerSlot);
                }
            }
            else
            {
                containerSlot.PutStack(null);
            }     
        }
    }

    [Command]
    private void CmdOnSlotClicked(int par1, bool par2)
    {
        OnSlotClicked(par1, par2);
    }

    /// <summary>
    /// par2 true moves whole stacks; false halves a stack on pickup or moves a single item on
    /// placement. A remote client forwards the click to the server and also applies it locally at
    /// once, so both sides must start from the same slot and mouseStack state.
    /// </summary>
    public void OnSlotClicked(int par1, bool par2)
    {
        if(isLocalPlayer && !isServer)
        {
            CmdOnSlotClicked(par1, par2);
        }

        ContainerSlot containerSlot = GetContainerSlot(par1);

        if (containerSlot == null)
        {
            return;
        }

		if (containerSlot.content != null)
		{
			ItemStack itemstack = containerSlot.content;
			if (this.mouseStack == null)
			{
				this.mouseStack = itemstack.CopyStack();

                // Splitting example: a slot of 5 leaves 3 on the cursor, Ceil(2.5), and 2 in the
                // slot, Floor(2.5).
                if (!par2 && itemstack.stackSize > 1)
                {
					this.mouseStack.stackSize = (int)Mathf.Ceil(this.mouseStack.stackSize / 2f);
					itemstack.stackSize = (int)Mathf.Floor(itemstack.stackSize / 2f);
					return;
				}
                else
                {
                    OnItemStackRemovedFromSlot(containerSlot.theInventory, this.mouseStack, containerSlot);
                    containerSlot.PutStack(null);
                    // isForcedDirty is set only on a dedicated server, not on a host.
                    if (isServer && !isClient)
                    {
                        containerSlot.isForcedDirty = true;
                    }
                }
			}
			else
			{
                // Holding a stack over an occupied slot: the slot's IsStackAllowed can reject the
                // held stack, leaving both unchanged.
                if(!containerSlot.IsStackAllowed(this.mouseStack))
                {
                    return;
                }

                // Same item with room left in the slot: items are merged into the slot instead of
                // swapped; when par2 is false, at most one item moves.
                if (itemstack.itemID == this.mouseStack.itemID && itemstack.stackSize < itemstack.GetStackLimit())
                {
					int counter = itemstack.GetStackLimit() - itemstack.stackSize;
					int mCounter = this.mouseStack.stackSize;

					if (!par2 && counter > 1)
					{
						counter = 1;
						mCounter = 1;
					}

					if (counter > 0 && mCounter > 0)
					{
                        itemstack.stackSize += mCounter;
                        this.mouseStack.stackSize -= counter;
						if (itemstack.stackSize > itemstack.GetStackLimit())
						{
                            itemstack.stackSize = itemstack.GetStackLimit();
						}
						if (this.mouseStack.stackSize <= 0)
						{
							this.mouseStack = null;
						}
						return;
					}
				}
                // Otherwise the held and slotted stacks swap places, using copies so neither side
                // shares an object with the other.
                ItemStack itemstack2 = itemstack.CopyStack();
                ItemStack itemstack3 = this.mouseStack.CopyStack();
                this.mouseStack = itemstack2;
                containerSlot.PutStack(itemstack3);

                if (isServer && !isClient)
                {
                    containerSlot.isForcedDirty = true;
                }
            }
        }
        else if (this.mouseStack != null)
        {
            if(!containerSlot.IsStackAllowed(this.mouseStack))
            {
                return;
            }

			// Empty slot with par2 false and more than one item held: one item is placed and the
			// rest stays on the cursor.
			if (!par2 && this.mouseStack.stackSize > 1)
			{
                ItemStack itemstack3 = this.mouseStack.CopyStack();
                itemstack3.stackSize = 1;
                this.mouseStack.stackSize--;
                containerSlot.PutStack(itemstack3);

                if (isServer && !isClient)
                {
                    containerSlot.isForcedDirty = true;
                }
            }
			else
			{
                ItemStack itemstack2 = this.mouseStack.CopyStack();
                containerSlot.PutStack(itemstack2);

                if (isServer && !isClient)
                {
                    containerSlot.isForcedDirty = true;
                }

                OnItemStackAddedToSlot(containerSlot.theInventory, itemstack2, containerSlot);
                this.mouseStack = null;
			}
		}
     }

    [Command]
    private void CmdDropMouseItemStack(bool par1)
    {
        DropMouseItemStack(par1);
    }

    /// <summary>
    /// Drops the held stack, or one item of it when par1 is false and it holds more than one. A
    /// remote client sends the Command and updates its own mouseStack the same way; the server
    /// spawns the dropped items as world objects.
    /// </summary>
    public void DropMouseItemStack(bool par1)
    {
        if (this.mouseStack != null && isLocalPlayer && !isServer)
        {
            CmdDropMouseItemStack(par1);

            if (!par1 && this.mouseStack.stackSize > 1)
            {
                this.mouseStack.stackSize--;
            }
            else
            {
                this.mouseStack = null;
            }
        }
        else if(this.mouseStack != null && isServer)
        {
            if (!par1 && this.mouseStack.stackSize > 1)
            {
                ItemStack tempMouseStack = this.mouseStack.CopyStack();
                tempMouseStack.stackSize = 1;
                EntityItem eItem = EntityItem.CreateEntityItem(tempMouseStack, transform.position);
                // Drop point is the container's position raised by 1 and shifted randomly by up to
                // 0.5 on X and Z, so several drops do not stack exactly on top of each other.
                eItem.transform.position += new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 1f, UnityEngine.Random.Range(-0.5f, 0.5f));
                // Dropped items are parented under the object tagged GroundItemManager, which must
                // exist in the scene.
                eItem.transform.parent = GameObject.FindGameObjectWithTag("GroundItemManager").transform;
                NetworkServer.Spawn(eItem.gameObject);

                this.mouseStack.stackSize--;
            }
            else
            {
                EntityItem eItem = EntityItem.CreateEntityItem(this.mouseStack.CopyStack(), transform.position);
                eItem.transform.position += new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 1f, UnityEngine.Random.Range(-0.5f, 0.5f));
                eItem.transform.parent = GameObject.FindGameObjectWithTag("GroundItemManager").transform;
                NetworkServer.Spawn(eItem.gameObject);

                this.mouseStack = null;
            }
        }
    }

    /// <summary>
    /// Server-only drop of a whole slot's content; the slot is emptied and isForcedDirty is set on
    /// it.
    /// </summary>
    [Command]
    public void CmdDropItemStackInContainerSlotID(int par1)
    {
        ContainerSlot containerSlot = GetContainerSlot(par1);
        if(containerSlot != null)
        {
            if(containerSlot.content != null)
            {
                DropItemStack(containerSlot.content);
                containerSlot.PutStack(null);
                containerSlot.isForcedDirty = true;
            }
        }
    }

    /// <summary>
    /// Spawns a copy of par1 on the server and leaves the source stack untouched; the caller must
    /// clear it. On a pure client it does nothing.
    /// </summary>
    public void DropItemStack(ItemStack par1)
    {
        if(isServer)
        {
            EntityItem eItem = EntityItem.CreateEntityItem(par1.CopyStack(), transform.position);
            eItem.transform.position += new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 1f, UnityEngine.Random.Range(-0.5f, 0.5f));
            eItem.transform.parent = GameObject.FindGameObjectWithTag("GroundItemManager").transform;
            NetworkServer.Spawn(eItem.gameObject);
        }
    }

    public virtual void OnSlotUpdatedWithNewItemStack(ContainerSlot par1)
	{
	}

	public virtual void OnItemStackRemovedFromSlot(IInventory par1, ItemStack par2, ContainerSlot par3)
	{
	}

    public virtual void OnItemStackAddedToSlot(IInventory par1, ItemStack par2, ContainerSlot par3)
    {
    }

    /// <summary>
    /// Closing on the owning client asks the server to drop the held stack and clears the client's
    /// own copy at once, without waiting for a reply.
    /// </summary>
    public void OnClosed()
    {
        if (isClient)
        {
            if (isLocalPlayer)
            {
                CmdContainerClosed();
                this.mouseStack = null;
            }
        }
    }

    [Command]
    private void CmdContainerClosed()
    {
        if (this.mouseStack != null)
        {
            // par1 true drops the entire held stack as one world item.
            DropMouseItemStack(true);
        }

        if (isServer)
        {
            this.OnContainerClosed();
        }
    }

    public virtual void OnContainerClosed()
    {

    }

    /// <summary>
    /// Linear search by containerID, not by list position; returns null when no slot has that ID,
    /// and callers check for that.
    /// </summary>
    public ContainerSlot GetContainerSlot(int par1)
    {
        for(int i = 0; i < slots.Count; i++)
        {
            if(slots[i] != null && slots[i].containerID == par1)
            {
                return slots[i];
            }
        }

        return null;
    }
}
