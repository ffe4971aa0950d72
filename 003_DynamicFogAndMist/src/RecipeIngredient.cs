/*
 * Pairs an item id with a count; it is used for both recipe inputs and recipe outcomes.
 */
using UnityEngine;

public class RecipeIngredient
{
	public int itemID;
	public int amount;

	public RecipeIngredient(int par1, int par2)
	{
		this.itemID = par1;
		this.amount = par2;
	}

	public static RecipeIngredient Create(int par1, int par2)
	{
		return new RecipeIngredient(par1, par2);
    }
}
