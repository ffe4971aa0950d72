/*
 * A recipe that turns one closed can into one opened can in half a second. It also needs a can
 * opener, which is damaged instead of used up. Completion matches the base version except for how
 * the opener's stack is handled.
 */
using UnityEngine;

public class RecipeCanOpener : Recipe
{
	private int canOpener;

	public int damageDealtToOpener = 5;

	public RecipeCanOpener(string par1, Item par2, Item par3, int par4) : base(par1, new RecipeIngredient(par2.itemID, 1), 0.5f, new RecipeIngredient[] 
		{ new RecipeIngredient(Item.CAN_OPENER.itemID, 1), new RecipeIngredient(par3.itemID, 1) })
	{
		// Cached so that completion can tell the opener apart from the can among the inputs.
		canOpener = Item.CAN_OPENER.itemID;
		this.damageDealtToOpener = par4;
		this.recipeInformation = "Damages the Can Opener.";
		SetCategory(EnumRecipeType.FOOD);
	}

	public override void OnRecipeCompleted(InventoryPlayer par1)
	{
		if(IsCraftingAllowed(par1))
		{
			ItemStack itemstack;

			foreach(RecipeIngredient i in this.input)
			{
				int amount = i.amount;
	
				for(int slot = 0; slot < par1.GetInventorySize(); slot++)
				{
					itemstack = par1.GetItemStackInSlot(slot);
	
					if(itemstack != null && itemstack.itemID == i.itemID)
					{
						// The opener loses durability by the given damage instead of stack size,
						// and it counts as one unit toward its ingredient.
						if(itemstack.itemID == canOpener)
						{
							itemstack.DamageItem(damageDealtToOpener);
							--amount;
						}
						else 
						{
							for(; amount > 0 && itemstack.stackSize > 0; --amount)
							{
								itemstack.stackSize--;
							}
						}

						// Stops at the first slot that covers the ingredient, so only one opener
						// is damaged even if several are held.
						if(amount <= 0)
						{
							break;
						}
					}
				}
			}

			ItemStack stack = new ItemStack(this.outcome.itemID, this.outcome.amount);

			if(!par1.AddItemStack(stack))
			{
				par1.DropItemStack(stack);
			}
		}
	}
}
