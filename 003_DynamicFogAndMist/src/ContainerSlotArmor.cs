/// <summary>
/// Container slot whose IsStackAllowed takes armor of its own armorType. It also takes a gun when
/// its inventory index is 5, or a backpack when its index is 4 and inventory slot 4 is empty.
/// </summary>
public class ContainerSlotArmor : ContainerSlot
{
    public int armorType;

    public ContainerSlotArmor(int par1, IInventory par2, int par3, int par4) : base(par1, par2, par3)
    {
        this.armorType = par4;
    }

    public override bool IsStackAllowed(ItemStack par1)
    {
        if (par1.GetItem() is ItemArmor && ((ItemArmor)par1.GetItem()).armorType == this.armorType)
        {
            return true;
        }
        if (par1.GetItem() is ItemGun && inventoryIndex == 5)
        {
            return true;
        }
        if (par1.GetItem() is ItemBackpack && inventoryIndex == 4 && theInventory.GetItemStackInSlot(4) == null)
        {
            return true;
        }
        return false;
    }
}
