/*
 * Tints an armor slot's image with heldColor while the held stack is armor whose armorType equals
 * this slot's. For anything else, or nothing held, it restores the colour the image had when first
 * seen.
 */
using EConsole;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ContainerGUISlotArmor : ContainerGUISlot
{
    public Image slotImage;

    public Color heldColor;

    Color defaultColor = Color.black;

    public int armorType;

    public override void OnItemStackHeld(ItemStack par1)
    {
        // Black marks the colour as not yet captured, so the first call stores the image's
        // starting colour as the one to restore.
        if (defaultColor == Color.black)
        {
            this.defaultColor = this.slotImage.color;
        }
        if (par1 != null && par1.GetItem() is ItemArmor)
        {
            ItemArmor item = par1.GetItem() as ItemArmor;
            if (item.armorType == this.armorType)
            {
                this.slotImage.color = this.heldColor;
            }
            else
            {
                if (this.slotImage.color != this.defaultColor)
                {
                    this.slotImage.color = this.defaultColor;
                }
            }
        }
        else
        {
            if (this.slotImage.color != this.defaultColor)
            {
                this.slotImage.color = this.defaultColor;
            }
        }
    }
}
