/*
 * Ammo item that stacks to 128 and describes itself by listing, from itemsList, the display name
 * of each gun ID given to setGuns.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ItemAmmo : Item
{
    private int[] guns;

    public ItemAmmo(int par1): base(par1)
    {
        setStackLimit(128);
    }

    public ItemAmmo setGuns(int[] par1)
    {
        this.guns = par1;
        return this;
    }

    public override void GetDescription (ItemStack par1, List<string> par2)
    {
        foreach (int i in guns) {
            Item item = Item.itemsList [i];
            par2.Add ("" + item.GetDisplayName ());
        }
    }
}
