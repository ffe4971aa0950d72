/// <summary>
/// Container slot that accepts any stack except one whose item is an ItemBackpack.
/// </summary>
public class ContainerSlotBackpack : ContainerSlot
{
    public ContainerSlotBackpack(int par1, IInventory par2, int par3) : base(par1, par2, par3)
    {
    }

    public override bool IsStackAllowed(ItemStack par1)
    {
        if (par1.GetItem() is ItemBackpack)
        {
            return false;
        }
        return true;
    }
}
