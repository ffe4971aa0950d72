/*
 * Holds the single list of every recipe. The constructor fills it once when the shared instance is
 * created, and the registry hands out filtered copies by category. List order matters because the
 * crafting component and the recipe slots address recipes by their position in the filtered list.
 * Inserting or reordering entries changes which recipe a given slot or index picks. The
 * registration overloads wrap items or ingredient arrays into Recipe objects before appending
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecipeRegistry
{
	/// <summary>
	/// Created together with the class, so the full list exists before any caller reaches it
	/// through Instance.
	/// </summary>
	private static RecipeRegistry instance = new RecipeRegistry();

	/// <summary>
	/// Public and mutable, so anything added later appears in every filtered list built afterwards.
	/// </summary>
	public List<Recipe> recipes = new List<Recipe>();

	public RecipeRegistry()
	{
		// Each of the three can openings damages the opener by 5, and each lands in the FOOD
		// category through its own constructor.
		this.RegisterRecipe(new RecipeCanOpener("Open Beans", Item.CANNED_BEANS_OPEN, Item.CANNED_BEANS, 5));
		this.RegisterRecipe(new RecipeCanOpener("Open Tuna", Item.CANNED_TUNA_OPEN, Item.CANNED_TUNA, 5));
		this.RegisterRecipe(new RecipeCanOpener("Open Peaches", Item.CANNED_PEACHES_OPEN, Item.CANNED_PEACHES, 5));

		// Base materials: two empty cans make one scrap metal, and one log makes four planks. The
		// 12 planks of the wooden chestplate therefore come from 3 logs.
		this.RegisterRecipe("Scrap Metal", new RecipeIngredient(Item.SCRAP_METAL.itemID, 1), 2.0f, new RecipeIngredient[] {new RecipeIngredient(Item.EMPTY_CAN.itemID, 2)}, "Scrap Metal, used in other recipes.", EnumRecipeType.MATERIAL);
		this.RegisterRecipe("Wooden Planks", new RecipeIngredient(Item.WOODEN_PLANKS.itemID, 4), 1.5f, new RecipeIngredient[] {new RecipeIngredient(Item.WOOD_LOG.itemID, 1)}, "Wooden Planks, used in other recipes.", EnumRecipeType.MATERIAL);

		// The bowl feeds into apple sauce, which needs one bowl and three apples. The bowl's 4
		// planks cost one log.
		this.RegisterRecipe("Wooden Bowl", new RecipeIngredient(Item.WOODEN_BOWL.itemID, 1), 3.0f, new RecipeIngredient[] {new RecipeIngredient(Item.WOODEN_PLANKS.itemID, 4)}, "Wooden Bowl, craftable with foods.", EnumRecipeType.FOOD);
		this.RegisterRecipe("Apple Sauce", new RecipeIngredient(Item.APPLE_SAUCE.itemID, 1), 1.0f, new RecipeIngredient[] { new RecipeIngredient(Item.WOODEN_BOWL.itemID, 1), new RecipeIngredient(Item.APPLE.itemID, 3) }, "Apple Sause, restores more water & hunger.", EnumRecipeType.FOOD);

		// Each armor set is four ARMOR entries in the order helmet, chest, gloves, boots. The
		// wooden pieces need planks and string.
		this.RegisterRecipe("Wooden Helmet", new RecipeIngredient(Item.ARMOR_WOODEN_HELMET.itemID, 1), 2.5f, new RecipeIngredient[] { new RecipeIngredient(Item.WOODEN_PLANKS.itemID, 8), new RecipeIngredient(Item.STRING.itemID, 2)}, "Wooden Helmet.", EnumRecipeType.ARMOR);
		this.RegisterRecipe("Wooden Chestplate", new RecipeIngredient(Item.ARMOR_WOODEN_CHEST.itemID, 1), 3.0f, new RecipeIngredient[] { new RecipeIngredient(Item.WOODEN_PLANKS.itemID, 12), new RecipeIngredient(Item.STRING.itemID, 4)}, "Wooden Chestplate.", EnumRecipeType.ARMOR);
		this.RegisterRecipe("Wooden Gauntlets", new RecipeIngredient(Item.ARMOR_WOODEN_GLOVES.itemID, 1), 2.0f, new RecipeIngredient[] { new RecipeIngredient(Item.WOODEN_PLANKS.itemID, 6), new RecipeIngredient(Item.STRING.itemID, 2)}, "Wooden Gloves.", EnumRecipeType.ARMOR);
		this.RegisterRecipe("Wooden Boots", new RecipeIngredient(Item.ARMOR_WOODEN_BOOTS.itemID, 1), 1.5f, new RecipeIngredient[] { new RecipeIngredient(Item.WOODEN_PLANKS.itemID, 5), new RecipeIngredient(Item.STRING.itemID, 1)}, "Wooden Boots.", EnumRecipeType.ARMOR);

		// The scrap metal pieces need only scrap metal. For example, the chestplate's 8 scrap
		// metal means 16 empty cans.
		this.RegisterRecipe("Scrap M Helmet", new RecipeIngredient(Item.ARMOR_SCRAP_HELMET.itemID, 1), 3.5f, new RecipeIngredient[] { new RecipeIngredient(Item.SCRAP_METAL.itemID, 5) }, "Scrap Metal Helmet.", EnumRecipeType.ARMOR);
		this.RegisterRecipe("Scrap M Chestplate", new RecipeIngredient(Item.ARMOR_SCRAP_CHEST.itemID, 1), 5.0f, new RecipeIngredient[] { new RecipeIngredient(Item.SCRAP_METAL.itemID, 8) }, "Scrap Metal Chestplate.", EnumRecipeType.ARMOR);
		this.RegisterRecipe("Scrap M Gloves", new RecipeIngredient(Item.ARMOR_SCRAP_GLOVES.itemID, 1), 2.5f, new RecipeIngredient[] { new RecipeIngredient(Item.SCRAP_METAL.itemID, 4) }, "Scrap Metal Gloves.", EnumRecipeType.ARMOR);
		this.RegisterRecipe("Scrap M Boots", new RecipeIngredient(Item.ARMOR_SCRAP_BOOTS.itemID, 1), 3.0f, new RecipeIngredient[] { new RecipeIngredient(Item.SCRAP_METAL.itemID, 3) }, "Scrap Metal Boots.", EnumRecipeType.ARMOR);

		// The kevlar pieces use only kevlar.
		this.RegisterRecipe("Kevlar Helmet", new RecipeIngredient(Item.ARMOR_KEVLAR_HELMET.itemID, 1), 3.0f, new RecipeIngredient[] { new RecipeIngredient(Item.KEVLAR.itemID, 4)}, "Kevlar Helmet.", EnumRecipeType.ARMOR);
		this.RegisterRecipe("Kevlar Chestplate", new RecipeIngredient(Item.ARMOR_KEVLAR_CHEST.itemID, 1), 4.0f, new RecipeIngredient[] { new RecipeIngredient(Item.KEVLAR.itemID, 7)}, "Kevlar Chestplate.", EnumRecipeType.ARMOR);
		this.RegisterRecipe("Kevlar Gloves", new RecipeIngredient(Item.ARMOR_KEVLAR_GLOVES.itemID, 1), 2.0f, new RecipeIngredient[] { new RecipeIngredient(Item.KEVLAR.itemID, 3)}, "Kevlar Gloves.", EnumRecipeType.ARMOR);
		this.RegisterRecipe("Kevlar Boots", new RecipeIngredient(Item.ARMOR_KEVLAR_BOOTS.itemID, 1), 2.0f, new RecipeIngredient[] { new RecipeIngredient(Item.KEVLAR.itemID, 2)}, "Kevlar Boots.", EnumRecipeType.ARMOR);

		// The ghillie pieces use tree branches together with string.
		this.RegisterRecipe("Ghillie Helmet", new RecipeIngredient(Item.ARMOR_GHILLIE_HELMET.itemID, 1), 3.0f, new RecipeIngredient[] { new RecipeIngredient(Item.TREE_BRANCH.itemID, 12), new RecipeIngredient(Item.STRING.itemID, 2) }, "Ghillie Helmet.", EnumRecipeType.ARMOR);
		this.RegisterRecipe("Ghillie Chestplate", new RecipeIngredient(Item.ARMOR_GHILLIE_CHEST.itemID, 1), 4.0f, new RecipeIngredient[] { new RecipeIngredient(Item.TREE_BRANCH.itemID, 18), new RecipeIngredient(Item.STRING.itemID, 4) }, "Ghillie Chestplate.", EnumRecipeType.ARMOR);
		this.RegisterRecipe("Ghillie Gloves", new RecipeIngredient(Item.ARMOR_GHILLIE_GLOVES.itemID, 1), 2.0f, new RecipeIngredient[] { new RecipeIngredient(Item.TREE_BRANCH.itemID, 10), new RecipeIngredient(Item.STRING.itemID, 2) }, "Ghillie Gloves.", EnumRecipeType.ARMOR);
		this.RegisterRecipe("Ghillie Boots", new RecipeIngredient(Item.ARMOR_GHILLIE_BOOTS.itemID, 1), 2.0f, new RecipeIngredient[] { new RecipeIngredient(Item.TREE_BRANCH.itemID, 8), new RecipeIngredient(Item.STRING.itemID, 1) }, "Ghillie Boots.", EnumRecipeType.ARMOR);

		// The bat is itself an input of the next recipe, which upgrades it with two scrap metal.
		this.RegisterRecipe("Baseball Bat", new RecipeIngredient(Item.BASEBALL_BAT.itemID, 1), 3.0f, new RecipeIngredient[] { new RecipeIngredient(Item.WOODEN_PLANKS.itemID, 4) }, "Baseball Bat", EnumRecipeType.WEAPON);

		this.RegisterRecipe("Baseball Bat Scrapped", new RecipeIngredient(Item.BASEBALL_BAT_NAILS.itemID, 1), 2.0f, new RecipeIngredient[] { new RecipeIngredient(Item.BASEBALL_BAT.itemID, 1), new RecipeIngredient(Item.SCRAP_METAL.itemID, 2) }, "Deadlier Baseball Bat", EnumRecipeType.WEAPON);

		this.RegisterRecipe("Makeshift Axe", new RecipeIngredient(Item.MAKESHIFT_AXE.itemID, 1), 4.0f, new RecipeIngredient[] { new RecipeIngredient(Item.WOODEN_PLANKS.itemID, 6), new RecipeIngredient(Item.SCRAP_METAL.itemID, 4) }, "An Axe, Similiar to Firemen's Axe", EnumRecipeType.WEAPON);
		this.RegisterRecipe("Makeshift Hammer", new RecipeIngredient(Item.MAKESHIFT_HAMMER.itemID, 1), 3.0f, new RecipeIngredient[] { new RecipeIngredient(Item.WOODEN_PLANKS.itemID, 5), new RecipeIngredient(Item.SCRAP_METAL.itemID, 3) }, "A Hammer, Similiar to Sledge Hammer", EnumRecipeType.WEAPON);
		this.RegisterRecipe("Makeshift Sword", new RecipeIngredient(Item.MAKESHIFT_SWORD.itemID, 1), 5.0f, new RecipeIngredient[] { new RecipeIngredient(Item.WOODEN_PLANKS.itemID, 4), new RecipeIngredient(Item.SCRAP_METAL.itemID, 6) }, "A Sword, Similiar to Katana", EnumRecipeType.WEAPON);

		// The only MEDICAL recipe.
		this.RegisterRecipe("Makeshift Splint", new RecipeIngredient(Item.MAKESHIFT_SPLINT.itemID, 1), 2.0f, new RecipeIngredient[] { new RecipeIngredient(Item.WOODEN_PLANKS.itemID, 2), new RecipeIngredient(Item.STRING.itemID, 4) }, "Heals Broken Legs.", EnumRecipeType.MEDICAL);

		// A rag becomes four string, which the wooden armor, ghillie armor and splint recipes use.
		this.RegisterRecipe("Ball of String", new RecipeIngredient(Item.STRING.itemID, 4), 1.0f, new RecipeIngredient[] { new RecipeIngredient(Item.RAG.itemID, 1) }, "Tear up the Rag into String.", EnumRecipeType.MATERIAL);
	}

	public static RecipeRegistry Instance()
    {
        return instance;
    }

	/// <summary>
	/// For FOOD the result is, in order, open beans, tuna, peaches, wooden bowl and apple sauce, so
	/// index 3 selects the bowl. GUN yields an empty list because no recipe uses it.
	/// </summary>
	public List<Recipe> GetRecipesInCategory(EnumRecipeType par1)
	{
		// ALL returns every recipe. This includes recipes registered with category ALL, which no
		// other filter returns.
		if(par1 == EnumRecipeType.ALL)
		{
			// Returns a copy, so callers can change the returned list without touching the
			// registry.
			return new List<Recipe>(this.recipes);
		}
		List<Recipe> recipes = new List<Recipe>();

		for(int i = 0; i < this.recipes.Count; i++)
		{
			Recipe r = this.recipes[i];

			if(r.category == par1)
			{
				recipes.Add(r);
			}
		}

		return new List<Recipe>(recipes);
	}

	public void RegisterRecipe(string par1, Item par2, float par3, Item[] par4)
	{
		// Uses the title as the description.
		RegisterRecipe(par1, par2, par3, par4, par1);
	}

	/// <summary>
	/// Each item becomes a one-count ingredient, and the outcome is one of the given item. The
	/// category is ALL, so such recipes only appear in the unfiltered list.
	/// </summary>
	public void RegisterRecipe(string par1, Item par2, float par3, Item[] par4, string par5)
	{
		RecipeIngredient[] inputs = new RecipeIngredient[par4.Length];

		for(int i = 0; i < par4.Length; i++)
		{
			inputs[i] = RecipeIngredient.Create(par4[i].itemID, 1);
		}

		RegisterRecipe(par1, RecipeIngredient.Create(par2.itemID, 1), par3, inputs, par5, EnumRecipeType.ALL);
	}

	public void RegisterRecipe(string par1, RecipeIngredient par2, float par3, RecipeIngredient[] par4, string par5, EnumRecipeType par6)
	{
		// Relies on SetInformation and SetCategory returning the same recipe, so the fully
		// configured object is what gets stored.
		this.recipes.Add(new Recipe(par1, par2, par3, par4).SetInformation(par5).SetCategory(par6));
    }

	public void RegisterRecipe(Recipe par1)
	{
		// Adds a prebuilt recipe as it is, such as a subclass with its own completion.
		this.recipes.Add(par1);
    }
}
