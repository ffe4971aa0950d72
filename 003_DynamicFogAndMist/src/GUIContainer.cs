/*
 * Mirrors a Container's slots into UI slot objects laid out as the children of slotFolders, shows
 * the stack carried by the mouse, and shows a sized tooltip for the hovered slot.
 * OnOpenedContainer binds the container and forces a full rebuild. Each frame, Update resyncs only
 * the slots whose content changed, moves the carried stack or the tooltip to the cursor, and
 * passes the carried stack to every slot. LateUpdate then drops the carried stack when a click
 * lands outside all slots. The slotClicked flag, set by OnSlotClicked and cleared in LateUpdate,
 * keeps a click on a slot from also causing that drop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JalveVo;

public class GUIContainer : MonoBehaviour, GUI { 

	/// <summary>
	/// Null until a container is opened; most per-frame methods return at once while it is null.
	/// </summary>
	protected Container cont;
	public GameObject[] slotFolders;
	[HideInInspector]
	public GUIItemStack hoverStack;
	/// <summary>
	/// Compared by reference with the hovered slot's stack, so the tooltip text and size are
	/// rebuilt only when a different stack is hovered.
	/// </summary>
	private ItemStack lastHoverStack;
	private GameObject uiStackPrefab;
	private GameObject itemLore;
	/// <summary>
	/// Set during the frame by OnSlotClicked and reset at the end of LateUpdate.
	/// </summary>
	private bool slotClicked;

	/// <summary>
	/// Tooltip size in pixels: loreW starts at 250 and is only ever raised by wider text, while
	/// loreH is recomputed for each new stack.
	/// </summary>
	private int loreW = 250;
	private int loreH = 250;

	public bool allowItemPickup = true;
	public bool allowItemLore = true;

	public void Awake() {
		// itemLore is looked up only when a local player exists, yet OnClosed and UpdateMouseStack
		// use it.
		if(GameObjectUtil.GetLocalPlayer() != null) {
			itemLore = GameObject.FindGameObjectWithTag("GUIManager").transform.Find("ItemLore").gameObject;
		}
		uiStackPrefab = Resources.Load<GameObject>("UI ItemStack");
		// Returns at once unless cont was set before Awake ran.
		UpdateSlots(true);
	}
	
	public virtual void OnOpened() {
		
	}

	public virtual void OnOpenedContainer(Container par1) {
		this.cont = par1;
		UpdateSlots(true);
	}
	
	public virtual void OnClosed() {
		cont.OnClosed();
		itemLore.transform.GetChild(0).gameObject.SetActive(false);
		CloseSlots();
	}

	public virtual void Update() {
		UpdateSlots(false);
		UpdateMouseStack();
		UpdateSlotsMouseStack();
	}

	public virtual void UpdateSlotsMouseStack() {
		if(cont == null) {
			return;
		}
		for(int i = 0; i < slotFolders.Length; i++) {
			GameObject folder = slotFolders[i];
			for(int j = 0; j < folder.transform.childCount; j++) {
				ContainerGUISlot slot = folder.transform.GetChild(j).GetComponent<ContainerGUISlot>();
				slot.OnItemStackHeld(cont.mouseStack);
			}
		}
	}

	/// <summary>
	/// With par1 true, every GUI slot that has a match is rebuilt and the added-stack hook is
	/// skipped. With false, only slots whose content fails CheckContent are rebuilt, and unchanged
	/// ones just refresh their damage display.
	/// </summary>
	public virtual void UpdateSlots(bool par1) {
		if(cont == null) {
			return;
		}
		
		for(int i = 0; i < cont.slots.Count; i++) {
			ContainerSlot cSlot = cont.slots[i];
			// Container slots are matched to GUI slots by containerID, taken as a flat index over
			// all the folders.
			ContainerGUISlot guiSlot = GetGUISlot(cSlot.containerID);			
			if(guiSlot != null) {
				guiSlot.SetupLite(this, cSlot.containerID);
				if(!cSlot.CheckContent(guiSlot.content) || par1) {
					// For example, a slot that goes from empty to holding a stack during a normal
					// frame fires OnItemStackAddedToSlot before it is rebuilt, while a slot that
					// is emptied only fires OnSlotChanged.
					if(cSlot.content != null && par1 == false) {
						OnItemStackAddedToSlot(cSlot);
					}
					guiSlot.Setup(this, cSlot.containerID, cSlot.content);
					OnSlotChanged(cSlot);
				} else if(guiSlot.uiStack != null && guiSlot.uiStack.stackHolding != null) {
					guiSlot.uiStack.RefreshStackDamage();
				}
			}
		}
	}

	public virtual void OnItemStackAddedToSlot(ContainerSlot par1) {}

	public virtual void OnSlotChanged(ContainerSlot par1) {}

	public virtual void UpdateMouseStack() {
		if(!allowItemPickup) {
			return;
		}
		if(cont != null && cont.mouseStack != null) {
			itemLore.transform.GetChild(0).gameObject.SetActive(false);
			if(hoverStack == null) {
				hoverStack = Instantiate(uiStackPrefab).GetComponent<GUIItemStack>();
				hoverStack.transform.SetParent(transform);
				hoverStack.SetDisplayed(cont.mouseStack);
			} else {
				// The display is redone when the carried stack differs from the shown one or its
				// size changed; damage is refreshed every frame either way.
				if(!hoverStack.stackHolding.Equals(cont.mouseStack) || hoverStack.stackHolding.stackSize != cont.mouseStack.stackSize) {
					hoverStack.SetDisplayed(cont.mouseStack);
				}
				hoverStack.RefreshStackDamage();
			}
			Vector2 movePos;
			Canvas canvas = GetComponentInParent<Canvas> ();
			// Converts the mouse position into the canvas's local space, then back to world space,
			// and pushes it 20 units toward the camera on z so it draws in front of the slots.
			RectTransformUtility.ScreenPointToLocalPointInRectangle((canvas.transform as RectTransform), Input.mousePosition, canvas.worldCamera, out movePos);
			hoverStack.transform.position =  canvas.transform.TransformPoint(movePos) + new Vector3(0f, 0f, -20f);
		} else {
			bool showLore = false;
			Transform modelLore = itemLore.transform.GetChild(0);
			if(hoverStack != null) {
				Destroy(hoverStack.gameObject);
			}
			ContainerGUISlot slotOver = GetGUISlotOver();
			if(allowItemLore && slotOver != null && slotOver.content != null) {
				ItemStack stack = slotOver.content;
				int height = 22;
				int pixelWid = 15;
				int pixelWid2 = 10;
				showLore = true;
				// Dropping acts on the slot under the cursor only while no stack is carried.
				if(Input.GetButtonDown("Drop Items")) {
					cont.CmdDropItemStackInContainerSlotID(slotOver.containerID);
				}
				if(lastHoverStack != stack) {
					List<string> desc = new List<string>();
					if(stack.itemDamage > 0 && stack.GetItem().AllowItemDamageDisplayed(stack)) {
						desc.Add("Damaged ("+(stack.itemMaxDamage - stack.itemDamage)+"/"+stack.itemMaxDamage+")");
					}
					stack.GetItem().GetDescription(stack, desc);
					Text disText = modelLore.GetChild(1).GetComponent<Text>();
					disText.text = " " + stack.GetItem().GetDisplayName();
					// The title width is estimated at 15 px per character; for example, " Sword"
					// has 6 characters, giving 90, which is below 250, so loreW stays the same.
					int newWid1 = disText.text.Length * pixelWid;
					if(newWid1 > loreW) {
						loreW = newWid1;
					}
					Text descText = modelLore.GetChild(2).GetComponent<Text>();
					int dLen = desc.Count;
					int dsWid = 0;
					string dsS = string.Empty;
					for(int i = 0; i < dLen; i++) {
						dsS = dsS + desc[i] + "\n";
						// Description lines are estimated at 10 px per character, and only the
						// widest line counts.
						int tWid = desc[i].Length * pixelWid2;
						if(tWid > dsWid) {
							dsWid = tWid;
						}
					}
					if(dsWid > loreW) {
						loreW = dsWid;
					}
					descText.text = dsS;
					// For example, with two description lines: 36 + 2 × 22 + 4 = 84 px; with none,
					// 36.
					loreH = 36 + dLen * height + (dLen > 0 ? 4 : 0);
					modelLore.GetComponent<RectTransform>().sizeDelta = new Vector2(loreW, loreH);
					lastHoverStack = stack;
				}
				//update pos
				Vector2 movePos;
				// Unlike the carried stack, this needs the Canvas on the direct parent.
				Canvas canvas = transform.parent.GetComponent<Canvas> ();
				RectTransformUtility.ScreenPointToLocalPointInRectangle((canvas.transform as RectTransform), Input.mousePosition, canvas.worldCamera, out movePos);
				Vector3 pos = canvas.transform.TransformPoint(movePos);
				itemLore.transform.position = pos + new Vector3(0.25f, 0.30f, -30.0f);
			}
			// The active state is written only when it differs from the wanted one.
			if(showLore) {
				if(!modelLore.gameObject.activeSelf) {
					modelLore.gameObject.SetActive(true);
				}
			} else {
				if(modelLore.gameObject.activeSelf) {
					modelLore.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// LateUpdate runs after every Update of the frame, so any OnSlotClicked call made in this
	/// frame's Update phase has already set slotClicked.
	/// </summary>
	public void LateUpdate() {
		if(cont == null) {
			return;
		}
		if(!allowItemPickup) {
			return;
		}
		if((Input.GetButtonDown("Fire1") || Input.GetButtonDown("Fire2")) && GetGUISlotOver() == null && !slotClicked) {
			if(cont.mouseStack != null && allowItemPickup) {
				// Passes whether Fire1, as opposed to Fire2, was the button pressed.
				cont.DropMouseItemStack(Input.GetButtonDown("Fire1"));
			}
		}
		slotClicked = false;
	}

	public virtual void OnSlotClicked(int par1, bool par2) {
		slotClicked = true;
		if(allowItemPickup) {
    		cont.OnSlotClicked(par1, par2);
		}
	}

	/// <summary>
	/// Counts children across the folders in order; for example, with folders of 9 and 27 slots, id
	/// 10 is child 1 of the second folder. Ids past the total return null.
	/// </summary>
	public ContainerGUISlot GetGUISlot(int par1) {
		int slotIndex = 0;
		for(int i = 0; i < slotFolders.Length; i++) {
			GameObject folder = slotFolders[i];
			for(int j = 0; j < folder.transform.childCount; j++) {
				if(par1 == slotIndex) {
					return folder.transform.GetChild(j).GetComponent<ContainerGUISlot>();
				}
				slotIndex++;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first slot flagged isOver, in folder order, or null.
	/// </summary>
	public ContainerGUISlot GetGUISlotOver() {
		for(int i = 0; i < slotFolders.Length; i++) {
			GameObject folder = slotFolders[i];
			for(int j = 0; j < folder.transform.childCount; j++) {
				ContainerGUISlot slot = folder.transform.GetChild(j).GetComponent<ContainerGUISlot>();
				if(slot != null && slot.isOver) {
					return slot;
				}
			}
		}
		return null;
	}

    /// <summary>
    /// Clears the hover flags so that no slot still counts as hovered when the GUI is reopened.
    /// </summary>
    public void CloseSlots() {
        for (int i = 0; i < slotFolders.Length; i++) {
            GameObject folder = slotFolders[i];
            for (int j = 0; j < folder.transform.childCount; j++) {
                ContainerGUISlot slot = folder.transform.GetChild(j).GetComponent<ContainerGUISlot>();
                if (slot != null && slot.isOver) {
                    slot.isOver = false;
                }
            }
        }
    }
}
