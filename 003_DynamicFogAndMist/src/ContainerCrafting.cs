/*
 * Runs a player's timed crafting on both the owning client and the server. UI calls set the
 * category, pick a recipe by index, and start or cancel a craft. Each public method applies its
 * change locally, and on a local player that is not the host it also sends itself as a Command, so
 * both sides keep matching state. Update advances the timer, and only the server takes the
 * ingredients and hands out the result when the timer runs out. The category must be chosen before
 * a recipe, because the recipe index points into the list filtered by the current category.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ContainerCrafting : NetworkBehaviour
{
	/// <summary>
	/// Set only through OnRecipeClicked. While it is null, starting a craft does nothing.
	/// </summary>
	private Recipe selectedRecipe;

	private InventoryPlayer inventory;

	/// <summary>
	/// Number of seconds a craft lasts. It is copied from the recipe when crafting starts and set
	/// back to 1 on cancel.
	/// </summary>
	[HideInInspector]
	[SyncVar]
	public float craftingTickMax = 1;

	/// <summary>
	/// Seconds elapsed in the current craft. It is reset to 0 both on completion and on cancel.
	/// </summary>
	[HideInInspector]
	[SyncVar]
	public float craftingTick;

	/// <summary>
	/// Not synced, so each side keeps its own flag through the mirrored calls.
	/// </summary>
	[HideInInspector]
	public bool isCrafting;

	[HideInInspector]
	public EnumRecipeType recipeCat;

	public void Start()
	{
		inventory = GetComponent<InventoryPlayer>();
	}

	public void Update()
	{
		if(isCrafting)
		{
			this.craftingTick += Time.deltaTime;

			if(this.craftingTick >= this.craftingTickMax)
			{
				isCrafting = false;

				// The recipe is checked again at the end because the inventory may have changed
				// during the wait. Clients stop their timer here but leave the inventory alone.
				if(selectedRecipe != null && selectedRecipe.IsCraftingAllowed(this.inventory) && this.isServer)
				{
					AudioManager a = AudioManager.GetAudioManager();
					selectedRecipe.OnRecipeCompleted(this.inventory);
					a.PlaySound("Misc/doop", this.inventory.transform.position, 1.5f, 1);
				}

				this.craftingTick = 0;
			}
		}
	}

	[Command]
	public void CmdCancelCrafting()
	{
		CancelCrafting();
	}

	public void CancelCrafting()
	{
		if(this.isLocalPlayer && !this.isServer)
        {
			CmdCancelCrafting();
		}

		// Cancelling while idle leaves the timer values as they are.
		if(isCrafting)
		{
			this.craftingTick = 0;
			this.craftingTickMax = 1;
			isCrafting = false;
		}
	}

	[Command]
	public void CmdStartCrafting()
	{
		StartCrafting();
	}

	public void StartCrafting()
	{
		if(this.isLocalPlayer && !this.isServer)
		{
			CmdStartCrafting();
		}

		if(selectedRecipe != null && !selectedRecipe.IsCraftingAllowed(this.inventory))
		{
			return;
		}

		// If a craft is already running, the timer keeps going, so a second start does not restart
		// it.
		if(selectedRecipe != null && !isCrafting)
		{
			craftingTickMax = selectedRecipe.craftingTime;
			isCrafting = true;
		}
	}

	[Command]
	public void CmdOnCategoryClicked(int par1)
	{
		OnCategoryClicked(par1);
	}

	public void OnCategoryClicked(int par1)
	{
		if(this.isLocalPlayer && !this.isServer)
		{
			CmdOnCategoryClicked(par1);
		}
		
		// Values outside 0 to 6 leave the category unchanged. Changing the category neither
		// cancels crafting nor clears the selected recipe.
		if(par1 == 0)
		{
			recipeCat = EnumRecipeType.ALL;
		}

		if(par1 == 1)
		{
			recipeCat = EnumRecipeType.FOOD;
		}

		if(par1 == 2)
		{
			recipeCat = EnumRecipeType.ARMOR;
		}

		if(par1 == 3)
		{
			recipeCat = EnumRecipeType.WEAPON;
		}

		if(par1 == 4)
		{
			recipeCat = EnumRecipeType.GUN;
		}

		if(par1 == 5)
		{
			recipeCat = EnumRecipeType.MEDICAL;
		}

		if(par1 == 6)
		{
			recipeCat = EnumRecipeType.MATERIAL;
		}
	}

	[Command]
	public void CmdOnRecipeClicked(int par1)
	{
		OnRecipeClicked(par1);
	}

	public void OnRecipeClicked(int par1)
	{
		// Any running craft stops before the selection changes, even when the index then turns out
		// to be invalid.
		CancelCrafting();

		if(this.isLocalPlayer && !this.isServer)
		{
			CmdOnRecipeClicked(par1);
		}

		List<Recipe> recipes = RecipeRegistry.Instance().GetRecipesInCategory(recipeCat);

		// An out-of-range index keeps the old selection. For example, no recipe uses the GUN
		// category, so every index is rejected there.
		if(par1 < 0 || par1 >= recipes.Count)
		{
			return;
		}

		selectedRecipe = recipes[par1];
	}
}
