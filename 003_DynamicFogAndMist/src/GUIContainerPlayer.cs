/*
 * Drives the player inventory screen: it shows backpack overlays based on the armor slot, shows
 * gun stats from the gun crafting slots, and builds the recipe list and detail panel for the
 * crafting container's current category. Opening binds the container and its crafting part, and
 * the first open starts a recipe list rebuild. Update then runs the rebuild across frames by
 * counting refreshSlots down: 3 clears old slots, 2 does nothing, 1 creates slot objects, 0 fills
 * them, and the count then drops to -1 and stops. Because Unity's Destroy takes effect at the end
 * of the frame, the cleared children are gone before slots are created and looked up by child
 * index. Clicks on recipes, categories and the craft button are passed to the crafting container
 * before the display is refreshed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GUIContainerPlayer : GUIContainer 
{
	private ContainerCrafting contCrafting;

	public GameObject recipeSlots;
	public GameObject recipeInformation;
	public Color colorRecipeSlot;
	public Color colorRecipeSlotHover;
	public Color colorRecipeSlotCraftable;

	public Text textCrafting;
	public GameObject slotTemplate;

	private EnumRecipeType lastRecipeCat;

	[HideInInspector]
	float craftingTickLast;

	int refreshSlots;
	bool first = true;

    public GameObject gunCrafting, normalCrafting, normalCrafting2;
    public GameObject invBackpackMedium, invBackpackLarge;

    public override void OnOpenedContainer(Container par1) 
	{
		cont = par1;
		// The container must be a ContainerInventory, since the as cast gives null otherwise and
		// reading crafting then throws.
		contCrafting = (cont as ContainerInventory).crafting;

		UpdateSlots(true);

		//refreshSlots == 3  -> Clear slots
		//refreshSlots == 1  -> Create
		//refreshSlots == 0  -> Populate
		if (first) 
		{
			// Only the first open schedules a rebuild, so later opens keep the slots already
			// built.
			refreshSlots = 3;
			UpdateProgressBar ();
			first = false;
		}
	}
		
	public override void OnClosed()
	{
		base.OnClosed ();
		// Closing the screen cancels any crafting in progress.
		contCrafting.CancelCrafting ();
	}

	public override void Update()
	{
		UpdateSlots (false);

		UpdateMouseStack ();
		UpdateSlotsMouseStack ();

        //backpack overlays only on player inventory
        ContainerInventory contInventory = cont as ContainerInventory;

        if (contInventory.playerInventoryArmor != null)
        {
            // Slot 4 of the armor inventory is read as the backpack slot, and its item is cast to
            // ItemBackpack.
            ItemStack backpack = contInventory.playerInventoryArmor.GetItemStackInSlot(4);

            if (backpack != null)
            {
                int size = (backpack.GetItem() as ItemBackpack).backpackSize;

                // A size above 8 shows both overlays (for example 12), a size of 8 or less shows
                // only the medium one, and an empty slot hides both; the activeSelf checks avoid
                // calling SetActive every frame.
                if (size > 8)
                {
                    if (!invBackpackMedium.activeSelf)
                        invBackpackMedium.SetActive(true);

                    if (!invBackpackLarge.activeSelf)
                        invBackpackLarge.SetActive(true);
                }
                else
                {
                    if (!invBackpackMedium.activeSelf)
                        invBackpackMedium.SetActive(true);

                    if (invBackpackLarge.activeSelf)
                        invBackpackLarge.SetActive(false);
                }
            }
            else
            {
                if (invBackpackMedium.activeSelf)
                    invBackpackMedium.SetActive(false);

                if (invBackpackLarge.activeSelf)
                    invBackpackLarge.SetActive(false);
            }
        }

		/* Crafting Part */

		//Recipe Progressbar
		if (craftingTickLast != contCrafting.craftingTick) 
		{
			// The bar is redrawn only on frames where the crafting tick has changed.
			UpdateProgressBar ();
			craftingTickLast = contCrafting.craftingTick;
		}

		if (refreshSlots >= 0) 
		{
			if (refreshSlots == 3) 
			{
				ClearOldSlots ();
			}

			if (refreshSlots == 1) 
			{
				// The number of slots created follows the recipe count, which PopulateRecipeSlots
				// relies on one frame later.
				List<Recipe> recipes = RecipeRegistry.Instance ().GetRecipesInCategory (contCrafting.recipeCat);
				CreateRecipeSlots (recipes);
			}

			if (refreshSlots == 0) 
			{
				List<Recipe> recipes = RecipeRegistry.Instance ().GetRecipesInCategory (contCrafting.recipeCat);
				PopulateRecipeSlots (recipes);
			}

			// After step 0 the counter reaches -1 and the rebuild stops until something sets it
			// again.
			refreshSlots--;
		}
	}

	public override void OnSlotChanged(ContainerSlot par1)
	{
		IInventory i = par1.theInventory;

		if (i is InventoryPlayerGunCrafting)
		{
			Text information = gunCrafting.transform.Find ("Gun Info").GetComponent<Text> ();
			InventoryPlayerGunCrafting inventory = (InventoryPlayerGunCrafting)i;

			ItemStack gunIS = inventory.GetItemStackInSlot (0);

			if (gunIS != null) 
			{
				ItemGun gun = gunIS.GetItem () as ItemGun;

				int damage = gun.gunDamage;
				float recoil = gun.gunRecoil;
				// The displayed range is twice the gun's effective range for this stack.
				float range = gun.GetEffectiveRange (gunIS) * 2;



				// An attachment multiplies the stat, and an adjustment of 0 leaves it unchanged;
				// for example recoil 4 with a barrel adjustment of 0.5 shows 2.
				if (inventory.GetItemStackInSlot (2) != null) //Barrel
				{
					ItemAttachment atch = (inventory.GetItemStackInSlot (2).GetItem () as ItemAttachment);

					if (atch.adjustRecoil != 0f)
					{
						recoil = atch.adjustRecoil * recoil;
					}
				}
				if (inventory.GetItemStackInSlot (3) != null) //Scope
				{
					ItemAttachment atch = (inventory.GetItemStackInSlot (3).GetItem () as ItemAttachment);

					if (atch.adjustEffectiveRange != 0f)
					{
						range = atch.adjustEffectiveRange * range;
					}
				}

				information.text = "Information\n" +
								   "Damage: " + damage + "\n" +
								   "Recoil: " + recoil + "\n" +
								   "Range: " + range;
			} 
			else 
			{
				// With no gun in slot 0 the labels stay but their values are cleared.
				information.text = "Information\n" +
									"Damage:\n" +
									"Recoil:\n" +
                                    "Range:";
			}
		}
	}

    public void OnRecipeClicked(int par1)
	{
		contCrafting.OnRecipeClicked (par1);

		List<Recipe> recipes = RecipeRegistry.Instance ().GetRecipesInCategory (contCrafting.recipeCat);
		// The clicked index is used directly in the category list, so slot order must match the
		// registry's order.
		SetDisplayedRecipe (recipes[par1]);
    }

	public void OnCategoryClicked(int par1)
	{
		contCrafting.OnCategoryClicked (par1);

		// Only a real category change triggers a rebuild and swaps the panels.
		if (lastRecipeCat != contCrafting.recipeCat) 
		{
			refreshSlots = 3;

            if (contCrafting.recipeCat == EnumRecipeType.GUN)
            {
                gunCrafting.SetActive(true);
                normalCrafting.SetActive(false);
                normalCrafting2.SetActive(false);
            }
            else
            {
                gunCrafting.SetActive(false);
                normalCrafting.SetActive(true);
                normalCrafting2.SetActive(true);
            }

			lastRecipeCat = contCrafting.recipeCat;
		}
	}

	public void OnCraftingClicked()
	{
		contCrafting.StartCrafting ();
	}

	public void SetDisplayedRecipe(Recipe par1)
	{

		Transform info = recipeInformation.transform;
		InventoryPlayer inv = GameObjectUtil.GetLocalPlayer ().GetComponent<InventoryPlayer> ();

		Text textInfo = info.Find("Information").GetComponent<Text>();

		textInfo.text = string.Empty;

		// Each input slot keeps child 0, and child 1, the item display added earlier, is
		// destroyed.
		for (int i = 0; i < 3; i++) 
		{
			Transform slot = info.Find ("Slot Input (" + i + ")");

			if (slot.childCount > 1) 
			{
				Destroy (slot.GetChild (1).gameObject);
			}
		}

		Transform slotOut = info.Find ("Slot Outcome");

		if (slotOut.childCount > 1) 
		{
			Destroy (slotOut.GetChild (1).gameObject);
		}

		Button craftBtn = info.Find ("Button").GetComponent<Button> ();
		// The button stays disabled unless a recipe is given and passes IsCraftingAllowed for the
		// local player's inventory.
		craftBtn.interactable = false;

		if (par1 != null) 
		{
			textInfo.text = par1.recipeInformation;

			float slotScale = 0.75f;

			for (int i = 0; i < par1.input.Count; i++) 
			{
				RecipeIngredient inp = par1.input [i];
				Transform slot = info.Find ("Slot Input (" + i + ")");

				// Find returns null when there is no slot for an index, so ingredients past the
				// third are not shown.
				if (slot != null)
				{
					ItemStack itemStack = new ItemStack (inp.itemID, inp.amount);

					GameObject obIS = Instantiate (Resources.Load<GameObject> ("UI ItemStack"));
					GUIItemStack guiIS = obIS.GetComponent<GUIItemStack> ();

					guiIS.transform.SetParent (slot);
					guiIS.SetDisplayed (itemStack);
					guiIS.transform.position = slot.position;
					guiIS.transform.localScale = new Vector3 (slotScale, slotScale, slotScale);
				}
			}

			ItemStack itemStackOut = new ItemStack (par1.outcome.itemID, par1.outcome.amount);

			GameObject obISOut = Instantiate (Resources.Load<GameObject> ("UI ItemStack"));
			GUIItemStack guiISOut = obISOut.GetComponent<GUIItemStack> ();

			guiISOut.transform.SetParent (slotOut);
			guiISOut.SetDisplayed (itemStackOut);
			guiISOut.transform.position = slotOut.position;
			guiISOut.transform.localScale = new Vector3 (slotScale, slotScale, slotScale);

			if (par1.IsCraftingAllowed (inv)) 
			{
				craftBtn.interactable = true;
			}
		}
	}

	public void UpdateProgressBar()
	{
		Transform info = recipeInformation.transform;
		Image progressBar = info.Find ("Progress Bar").GetComponent<Image>();

		float maxWidth = 202;
		// Progress is a percentage; for example tick 30 of 60 gives 50, which becomes a width of
		// 101 out of 202.
		float progress = (contCrafting.craftingTick * 100f) / contCrafting.craftingTickMax;


		if (!contCrafting.isCrafting) 
		{
			progress = 0;
		}

		float newWidth = (progress * maxWidth) / 100f;

		progressBar.rectTransform.sizeDelta = new Vector2 (newWidth, progressBar.rectTransform.rect.height);
		textCrafting.text = contCrafting.isCrafting ? "Crafting..." : string.Empty;
	}

	public void PopulateRecipeSlots(List<Recipe> par1)
	{
		for (int i = 0; i < par1.Count; i++) 
		{
			PopulateRecipeSlot (i, par1 [i]);
		}
	}

	public void PopulateRecipeSlot(int par1, Recipe par2)
	{
		// Child index par1 must match the recipe index, with the template as child 0 holding the
		// first recipe.
		Transform slot = recipeSlots.transform.GetChild (par1);
		RecipeSlot script = slot.GetComponent<RecipeSlot> ();

		script.cont = this;	

		Text textTitle = slot.GetChild (1).GetComponent<Text> ();
		Transform slotOut = slot.GetChild (2);

		// A second child here is the output display from an earlier fill, and it is removed before
		// a new one is added.
		if (slotOut.childCount == 2) 
		{
			Destroy (slotOut.GetChild (1).gameObject);
		}

		textTitle.text = "  " + par2.recipeTitle;


		ItemStack itemStackOut = new ItemStack (par2.outcome.itemID, par2.outcome.amount);

		GameObject obISOut = Instantiate (Resources.Load<GameObject> ("UI ItemStack"));
		GUIItemStack guiISOut = obISOut.GetComponent<GUIItemStack> ();

		guiISOut.transform.SetParent (slotOut);
		guiISOut.SetDisplayed (itemStackOut);
		guiISOut.transform.position = slotOut.position;
		guiISOut.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);

		// The output display is built and then hidden.
		slotOut.gameObject.SetActive (false);

		script.recipe = par2;
	}
		
	public void CreateRecipeSlots(List<Recipe> par1)
	{
		//Create slots
		int recipeCount = par1.Count;

		int height = 42;

		// For example, 5 recipes give 5 * 44 - 2 = 218 units of height.
		int containerSize = recipeCount * (height + 2) - 2; //42 = slot height, 2 = padding

		RectTransform mainRecipeSlot = recipeSlots.GetComponent<RectTransform> ();
		mainRecipeSlot.sizeDelta = new Vector2 (0, containerSize);

		// The template already serves as slot 0, so copies start at 1.
		for (int i = 1; i < recipeCount; i++) //i = 1, cause one slot is already exisiting
		{
			GameObject ob = Instantiate (slotTemplate);

			ob.transform.SetParent (slotTemplate.transform.parent);
			ob.transform.position = slotTemplate.transform.position;
			ob.transform.localPosition = slotTemplate.transform.localPosition;
			ob.transform.localScale = slotTemplate.transform.localScale;

			RectTransform rt = ob.GetComponent<RectTransform> ();
			// Each copy sits i * 44 units below the template, for example 88 units for i = 2.
			rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y - i * (height + 2), rt.localPosition.z);

			RecipeSlot rs = ob.GetComponent<RecipeSlot> ();
			rs.cont = this;
		}
	}

	public void ClearOldSlots()
	{
		Transform scrollableRecipeSlots = recipeSlots.transform;
		//clear
		for (int i = 1; i < 30; i++) //i = 1, because the first slot is indeed the template
		{
			// At most 29 children past the template are removed; since Destroy is deferred,
			// childCount and the indices do not change during the loop.
			if (i < scrollableRecipeSlots.childCount && scrollableRecipeSlots.GetChild (i) != null) 
			{
				Destroy (scrollableRecipeSlots.GetChild (i).gameObject);
			}
		}

		//Clear slot template
		Transform slotOut = slotTemplate.transform.GetChild (2);
		if (slotOut.childCount == 2) 
		{
			Destroy (slotOut.GetChild (1).gameObject);
		}

		// The template is reset to an empty title with its output hidden, ready to be filled again
		// as slot 0.
		slotOut.gameObject.SetActive (false);

		Text textTitle = slotTemplate.transform.GetChild (1).GetComponent<Text> ();
		textTitle.text = string.Empty;
	}
}
