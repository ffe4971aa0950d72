/*
 * Item that, when its water return is enabled, swaps one from the stack for one returnID item on
 * layer 4 objects (Unity's Water layer) or any object with an EntityWaterPump.
 */
using UnityEngine.Networking;
using UnityEngine;

public class ItemReturnable : Item
{
    public int returnID;
    public bool interactWater;

    public ItemReturnable(int par1, int par2) : base(par1)
    {
        returnID = par2;
    }

    public ItemReturnable setWaterReturn()
    {
        interactWater = true;
        return this;
    }

    public override bool OnInteracted(ItemStack par1, EntityPlayer par2, GameObject par3, Vector3 par4)
    {
        if (par3.layer == 4 || par3.GetComponent<EntityWaterPump>() != null)
        {
            if(interactWater == true)
            {
                par1.stackSize--;
                par2.inventory.AddItemStack(new ItemStack(returnID, 1));
            }
        }

        // Reports true whether or not anything was swapped.
        return true;
    }
}
