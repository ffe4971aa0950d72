/*
 * Builds and refreshes the 3D picture of an item stack inside a UI slot. SetDisplayed swaps in the
 * item's model, leaves only its Inventory child visible, then calls RefreshItemGunAttachments and
 * RefreshStackDamage. Both refresh methods read stackHolding and can be called again later to
 * redraw attachments, the count label, the condition bar and the magazine. They do nothing while
 * no stack is held, and they expect SetDisplayed to have set itemDisplaying first, since they look
 * up children under it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIItemStack : MonoBehaviour
{
    public ItemStack stackHolding;

	public GameObject itemDisplaying;

    public void SetDisplayed(ItemStack par1)
    {
        this.stackHolding = par1;

		// The previous model is destroyed before a new one is fetched, so repeated calls don't
		// pile up models under this object.
		Destroy(itemDisplaying);
        this.itemDisplaying = (par1.GetItem()).GetGameObject();
        this.itemDisplaying.transform.SetParent(this.transform);
        this.itemDisplaying.transform.position = this.transform.position;
        this.itemDisplaying.transform.localScale = new Vector3(1f, 1f, 1f);
        this.itemDisplaying.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        this.itemDisplaying.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        // Every child of the model is hidden first, so only the Inventory child switched on below
        // is shown in the slot.
        for (int i = 0; i < this.itemDisplaying.transform.childCount; ++i)
        {
            Transform child = this.itemDisplaying.transform.GetChild(i);
            child.gameObject.SetActive(false);
        }
        Transform inventory = this.itemDisplaying.transform.Find("Inventory");
        inventory.gameObject.SetActive(true);
        // The Inventory view is placed at this object's position shifted 10 units along negative
        // z.
        inventory.transform.position = this.transform.position + new Vector3(0f, 0f, -10f);
        this.transform.localScale = new Vector3(1f,1f,1f);
        this.RefreshItemGunAttachments();
		this.RefreshStackDamage();

		// Scopes are switched off for the slot view; items whose model has no GunEventsHandler
		// skip this step.
		GunEventsHandler handler = this.itemDisplaying.GetComponent<GunEventsHandler>();
		if (handler != null)
		{
			handler.SetScopesActive(false);
		}
    }

    /// <summary>
    /// Mirrors the gun's three attachment positions onto the children named Slot 1, Slot 2 and Slot
    /// 3 under Inventory/Attachments. Each present attachment replaces any model already in its
    /// slot, and an absent one clears the slot. Non-gun items, and models without these children,
    /// are left unchanged.
    /// </summary>
    public void RefreshItemGunAttachments()
    {
        if (this.stackHolding != null)
        {
            Item item = this.stackHolding.GetItem();
            Transform inventory = this.itemDisplaying.transform.Find("Inventory");
            if (item is ItemGun)
            {
                Transform attachments = inventory.Find("Attachments");
                if (attachments != null)
                {
                    ItemAttachment slot1 = ItemGun.GetAttachment(this.stackHolding, 1);
                    Transform one = attachments.Find("Slot 1");
                    if (one != null)
                    {
                        if (slot1 != null)
                        {
                            if (one.childCount > 0)
                            {
                                Destroy(one.GetChild(0).gameObject);
                            }

                            GameObject attacher = slot1.GetGameObject();
                            attacher.transform.SetParent(one);
                            attacher.transform.position = one.position;
                            // Attachment models are scaled by 50 and turned 90 degrees about y.
                            // Only their Attached child is switched on, and it and its children go
                            // to layer 5, Unity's built-in UI layer.
                            attacher.transform.localScale = new Vector3(50f, 50f, 50f);
                            attacher.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));    
                            attacher.transform.Find("Attached").gameObject.SetActive(true);
                            GameObjectUtil.SetLayerRecursively(attacher.transform.Find("Attached").gameObject, 5); 
                        }
                        else if (one.childCount > 0)
                        {
                            Destroy(one.GetChild(0).gameObject);
                        }
                    }
                    ItemAttachment slot2 = ItemGun.GetAttachment(this.stackHolding, 2);
                    Transform two = attachments.Find("Slot 2");
                    if (two != null)
                    {
                        if (slot2 != null)
                        {
                            if (two.childCount > 0)
                            {
                                Destroy(two.GetChild(0).gameObject);
                            }

                            GameObject attacher = slot2.GetGameObject();
                            attacher.transform.SetParent(two);
                            attacher.transform.position = two.position;
                            attacher.transform.localScale = new Vector3(50f, 50f, 50f);
                            attacher.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
                            attacher.transform.Find("Attached").gameObject.SetActive(true);
                            GameObjectUtil.SetLayerRecursively(attacher.transform.Find("Attached").gameObject, 5); 
                        }
                        else if (two.childCount > 0)
                        {
                            Destroy(two.GetChild(0).gameObject);
                        }
                    }
                    ItemAttachment slot3 = ItemGun.GetAttachment(this.stackHolding, 3);
                    Transform three = attachments.Find("Slot 3");
                    if (three != null)
                    {
                        if (slot3 != null)
                        {
                            if (three.childCount > 0)
                            {
                                Destroy(three.GetChild(0).gameObject);
                            }

                            GameObject attacher = slot3.GetGameObject();
                            attacher.transform.SetParent(three);
                            attacher.transform.position = three.position;
                            attacher.transform.localScale = new Vector3(50f, 50f, 50f);
                            attacher.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));    
                            attacher.transform.Find("Attached").gameObject.SetActive(true);
                            GameObjectUtil.SetLayerRecursively(attacher.transform.Find("Attached").gameObject, 5); 
                        }
                        else if (three.childCount > 0)
                        {
                            Destroy(three.GetChild(0).gameObject);
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Updates the overlay under the UI child: child 0 is a count label and child 1 a condition
	/// bar. For guns, the Magazine part of the model is shown only while ammo remains.
	/// </summary>
	public void RefreshStackDamage()
	{
		if (this.stackHolding != null)
		{
			Item item = this.stackHolding.GetItem();
			Text text = this.transform.Find("UI").GetChild(0).GetComponent<Text>();
			// The label is blank for a single item and shows the count only from 2 upward.
			text.text = string.Empty;
			if (this.stackHolding.stackSize > 1)
			{
				text.text = string.Empty + this.stackHolding.stackSize;
			}

			//condition bar
			GameObject condition = this.transform.Find("UI").GetChild(1).gameObject;
            // The bar is hidden for items without a maximum damage and for undamaged ones, which
            // also keeps the division below from using a zero maximum.
            condition.SetActive(!(this.stackHolding.itemMaxDamage <= 0 || this.stackHolding.itemDamage <= 0));
            if (condition.activeSelf)
            {
                // Integer maths, for example damage 30 of 120: 30*100/120 = 25, so width is 75
                // percent, then 75*64/100 = 48 units of bar width out of 64.
                int width = 100 - (this.stackHolding.itemDamage * 100 / this.stackHolding.itemMaxDamage);

                Image conditionBar = condition.transform.GetChild(1).GetComponent<Image>();

				int dmgConvert = width * 64 / 100;

				conditionBar.rectTransform.sizeDelta = new Vector2(dmgConvert, conditionBar.rectTransform.rect.height);
            }

			Transform inventory = this.itemDisplaying.transform.Find("Inventory");
			if (item is ItemGun)
			{
				Transform mag = inventory.Find("Magazine");
				if (mag != null)
				{
					bool shouldAct = false;

					// The magazine model is toggled only when its state differs, and is shown
					// while GetAmmoRemaining is above zero.
					if (((ItemGun)item).GetAmmoRemaining(this.stackHolding) > 0)
					{
						shouldAct = true;
					}

					if (shouldAct)
					{
						if (!mag.gameObject.activeSelf)
						{
							mag.gameObject.SetActive(true);
						}
					}
					else
					{
						if (mag.gameObject.activeSelf)
						{
							mag.gameObject.SetActive(false);
						}
					}
	            }
            }
		}
	}
}
