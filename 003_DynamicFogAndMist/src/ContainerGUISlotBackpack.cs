/*
 * Tints the slot image with heldColor while any backpack is held. For anything else, or nothing,
 * it restores the colour captured on the first call, with black meaning not yet captured.
 */
using EConsole;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ContainerGUISlotBackpack : ContainerGUISlot
{
    public Image slotImage;

    public Color heldColor;

    Color defaultColor = Color.black;

    public override void OnItemStackHeld(ItemStack par1)
    {
        if (defaultColor == Color.black)
        {
            this.defaultColor = this.slotImage.color;
        }
        if (par1 != null && par1.GetItem() is ItemBackpack)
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
}
