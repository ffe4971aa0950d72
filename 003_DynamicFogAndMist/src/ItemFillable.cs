/*
 * Item that, used on an object carrying an EntityWaterPump, takes one from the stack and adds one
 * of the configured return item, playing a fill sound.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ItemFillable : Item
{
    private int returnItemId;

    public ItemFillable(int par1, int par2) : base(par1)
    {
        returnItemId = par2;
    }

    public override bool OnInteracted(ItemStack par1, EntityPlayer par2, GameObject par3, Vector3 par4)
    {
        if (par3.GetComponent<EntityWaterPump>() != null)
        {
            par1.stackSize--;
            par2.inventory.AddItemStack(new ItemStack(returnItemId, 1));
            AudioManager.GetAudioManager().PlaySound("Consume/action_fill", par2.transform.position, 1F, 1F);
        }

        // Reports true even when no pump was hit.
        return true;
    }
}
