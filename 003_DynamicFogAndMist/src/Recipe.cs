/*
 * Describes one recipe as a list of ingredient counts, an outcome stack, a duration and a
 * category, and checks or performs the craft against a player inventory. IsCraftingAllowed adds up
 * matching stacks across all slots. OnRecipeCompleted repeats that check, takes the counts from
 * the slots in slot order, and adds the outcome or drops it if the inventory will not accept it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Recipe
{
	public List<RecipeIngredient> input = new List<RecipeIngredient>();

	public float craftingTime;

	public string recipeTitle;

	public string recipeInformation;

	public RecipeIngredient outcome;

	public EnumRecipeType category;

	public Recipe(string par1, RecipeIngredient par2, float par3, RecipeIngredient[] par4)
	{
		this.recipeTitle = par1;
		// The title also serves as the description until SetInformation replaces it.
		this.recipeInformation = par1;
		this.outcome = par2;
		this.craftingTime = par3;

		foreach(RecipeIngredient ingredient in par4)
		{
			this.input.Add(ingredient);
		}
	}

	/// <summary>
	/// Returns this so these setters can be chained after the constructor.
	/// </summary>
	public Recipe SetCategory(EnumRecipeType par1)
	{
		this.category = par1;
		return this;
	}

	public Recipe SetInformation(string par1)
	{
		this.recipeInformation = par1;
		return this;
	}

	public virtual bool IsCraftingAllowed(InventoryPlayer par1)
	{
		bool flag = true;

		ItemStack itemstack;

		foreach(RecipeIngredient i in this.input)
		{
			int amount = i.amount;

			// Example: 3 apples are needed and two slots hold 2 each. The count goes 3-2=1, then
			// 1-2=-1, which is clamped to 0, so the ingredient is met. An empty input list always
			// passes.
			for(int slot = 0; slot < par1.GetInventorySize(); slot++)
			{
				itemstack = par1.GetItemStackInSlot(slot);

				if(itemstack != null && itemstack.itemID == i.itemID)
				{
					amount -= itemstack.stackSize;

					if(amount <= 0)
					{
						amount = 0;
						break;
					}
				}
			}

			if(amount == 0)
			{
				continue;
			}

			flag = false;
		}

		return flag;
	}

	public virtual void OnRecipeCompleted(InventoryPlayer par1)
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
						// Takes one item at a time from this stack until the ingredient's count is
						// used up or the stack is empty, and later matching slots cover the rest.
						// With 2 and 2 apples and 3 needed, the slots end at 0 and 1.
						for(; amount > 0 && itemstack.stackSize > 0; --amount)
						{
							itemstack.stackSize--;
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
