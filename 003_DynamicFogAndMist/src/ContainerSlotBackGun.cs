/// <summary>
/// Container slot that accepts a stack only when its item is an ItemGun and refuses everything
/// else.
/// </summary>
public class ContainerSlotBackGun : ContainerSlot
{
    public ContainerSlotBackGun(int par1, IInventory par2, int par3) : base(par1, par2, par3)
    {
    }

    public override bool IsStackAllowed(ItemStack par1)
    {
        if (par1.GetItem() is ItemGun)
        {
            return true;
        }
        return false;
    }
}
