/*
 * Drives one row of the crafting list. It colors itself by hover and craftability, and hides its
 * outcome object when scrolled outside the visible band. On a left click it passes its position
 * among its siblings to the GUI container. That position serves as the recipe index, so row order
 * must match the filtered recipe list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

public class RecipeSlot : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	public GUIContainerPlayer cont;

	private InventoryPlayer inv;
	private int slotID;
	private bool isOver = false;

	public Recipe recipe;

	private GameObject outcome;

	private void Start()
	{
		slotID = transform.GetSiblingIndex();
		outcome = transform.GetChild(2).gameObject;
	}

	private void Update()
	{
		// Does nothing until the local player exists and the GUI is open; after that, the
		// inventory is fetched once.
		if(GameObjectUtil.GetLocalPlayer() == null)
		{
			return;
		}

		if(GUIManager.Instance().IsGUIOpen() == false)
		{
			return;
		}

		if(inv == null)
		{
			inv = GameObjectUtil.GetLocalPlayer().GetComponent<InventoryPlayer>();
		}

		// Read again every frame, so a row that moves among its siblings reports its new index.
		slotID = transform.GetSiblingIndex();

		Image image = transform.GetChild(0).GetComponent<Image>();

		if(cont != null)
		{
			if(isOver)
			{
				image.color = cont.colorRecipeSlotHover;
			}
			else
			{
				// Hover takes priority. Otherwise, the craftable color replaces the base color
				// when the local inventory holds all ingredients.
				image.color = cont.colorRecipeSlot;

				if(recipe != null && recipe.IsCraftingAllowed(inv))
				{
					image.color = cont.colorRecipeSlotCraftable;
				}
			}
		}

		/* Due to the resizable recipe list, lets shut off the recipe outcome when the below a certain y value, this is awful. */
		float parentY = transform.parent.GetComponent<RectTransform>().localPosition.y;
		float localY = GetComponent<RectTransform>().localPosition.y;

		// Example: a parent at 100 and a row at -150 give -50, so the outcome shows. A row at -400
		// gives -300, below -270, so it hides.
		float finalY = parentY + localY;

		if(finalY > 0)
		{
			if(outcome.activeSelf)
			{
				outcome.SetActive(false);
			}
		}
		else
		{
			if(finalY < -270)
			{
				if(outcome.activeSelf)
				{
					outcome.SetActive(false);
				}
			}
			else 
			{
				if(!outcome.activeSelf)
				{
					outcome.SetActive(true);
				}
			}
		}
	}

	public void OnDisable()
	{
		// Clears the hover flag so that a slot disabled while under the pointer comes back with
		// the normal color.
		isOver = false;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if(eventData.button == PointerEventData.InputButton.Left)
		{
			cont.OnRecipeClicked(slotID);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		isOver = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		isOver = false;
	}
}
