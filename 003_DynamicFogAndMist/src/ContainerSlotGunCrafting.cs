/// <summary>
/// Crafting slot rule keyed on inventory slot 0. While that slot is empty, only a gun placed at
/// index 0 is accepted. Once it holds a gun, a slot accepts only an attachment that gun allows
/// whose craftingIndex equals this slot's inventory index; for example, craftingIndex 2 is accepted
/// only at index 2.
/// </summary>
public class ContainerSlotGunCrafting : ContainerSlot
{
    public ContainerSlotGunCrafting(int par1, IInventory par2, int par3) : base(par1, par2, par3)
    {
    }

    public override bool IsStackAllowed(ItemStack par1)
    {
        if (this.theInventory.GetItemStackInSlot(0) == null)
        {
            if (par1.GetItem() is ItemGun && this.inventoryIndex == 0)
            {
                return true;
            }
            return false;
        }
        ItemStack stack = this.theInventory.GetItemStackInSlot(0);
        if (par1.GetItem() is ItemAttachment)
        {
            ItemAttachment item = (ItemAttachment)par1.GetItem();
            if (!((ItemGun)stack.GetItem()).IsAllowedAttachment(item.itemID))
            {
                return false;
            }
            if (item.craftingIndex == this.inventoryIndex)
            {
                return true;
            }
            return false;
        }
        return false;
    }
}
