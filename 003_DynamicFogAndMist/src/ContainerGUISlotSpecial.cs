/*
 * Tints one equipment slot while a fitting item is held. itemType picks the item class to match,
 * and itemTypeMeta narrows armor to one armorType and attachments to one craftingIndex. Guns and
 * backpacks need no further match.
 */
using EConsole;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ContainerGUISlotSpecial : ContainerGUISlot
{
    public enum ItemType
    {
        ARMOR, BACKPACK, GUN, ATTACHMENT
    }

    public Image slotImage;

    public Color heldColor;

    public ItemType itemType;

    public int itemTypeMeta;

    /// <summary>
    /// Remembers whether the tint was last applied, so the image colour is written only when the
    /// match result flips.
    /// </summary>
    bool lastChange;

    Color defaultColor = Color.black;

    public override void OnItemStackHeld(ItemStack par1)
    {
        bool shouldChange = false;
        if (defaultColor == Color.black)
        {
            this.defaultColor = this.slotImage.color;
        }
        if (this.itemType == ItemType.ARMOR && par1 != null && par1.GetItem() is ItemArmor)
        {
            ItemArmor item = par1.GetItem() as ItemArmor;
            if (item.armorType == this.itemTypeMeta)
            {
                shouldChange = true;
            }
        }
        if (this.itemType == ItemType.BACKPACK && par1 != null && par1.GetItem() is ItemBackpack)
        {
            shouldChange = true;
        }
        if (this.itemType == ItemType.GUN && par1 != null && par1.GetItem() is ItemGun)
        {
            shouldChange = true;
        }
        if (this.itemType == ItemType.ATTACHMENT && par1 != null && par1.GetItem() is ItemAttachment)
        {
            ItemAttachment item = par1.GetItem() as ItemAttachment;
            if (item.craftingIndex == this.itemTypeMeta)
            {
                shouldChange = true;
            }
        }
        // Example: with itemType ATTACHMENT and itemTypeMeta 2, holding an attachment whose
        // craftingIndex is 2 switches to heldColor once; later calls with the same stack leave the
        // image alone.
        if (lastChange != shouldChange)
        {
            if (shouldChange)
            {
                this.slotImage.color = this.heldColor;
            }
            else
            {
                this.slotImage.color = this.defaultColor;
            }
            this.lastChange = shouldChange;
        }
    }
}
