/*
 * Hotbar HUD built on the container GUI and bound lazily to the local player's ContainerInventory.
 * Its Update replaces the base one: it keeps the version label current and hides the HUD when the
 * showHUD setting is off or there is no local player. It then syncs the slots, shows the held
 * item's name, highlights the selected slot and fills the player list while its button is held.
 * UpdateMouseStack and UpdateSlotsMouseStack are not called, so no carried stack or tooltip is
 * shown here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GUIContainerHotbar : GUIContainer {
	
	public GameObject playerHUD;
	public Text itemHeldText;
	public Color slotColor, slotColorOver;
	public Text gameVersion;
	public GameObject playerList;
	/// <summary>
	/// Starts at -1 so that the first frame with a player paints the highlight.
	/// </summary>
	private int lastSlot = -1;
	
	public override void Update() {
		if(!gameVersion.text.Equals(SettingsManager.GAME_VERSION)) {
			gameVersion.text = SettingsManager.GAME_VERSION;
		}
		if(SettingsManager.isClientLoaded && !SettingsManager.theSettings["showHUD"].AsBool) {
			if(playerHUD.activeSelf) {
				playerHUD.SetActive(false);
			}
			// This early return also skips the slot sync and the player list.
			return;
		}
		GameObject localPlayer = GameObjectUtil.GetLocalPlayer();
		if(localPlayer != null && !playerHUD.activeSelf) {
			playerHUD.SetActive(true);
		} else if(localPlayer == null && playerHUD.activeSelf) {
			playerHUD.SetActive(false);
		}
		if(localPlayer == null) {
			return;
		}
		if(cont == null) {
			cont = localPlayer.GetComponent<ContainerInventory>();
		}
		UpdateSlots(false);
		EntityPlayer ep = localPlayer.GetComponent<EntityPlayer>();
		ItemStack heldStack = ep.inventory.GetHeldItemStack();
		int currSlot = ep.inventory.currentSlot;
		if(heldStack != null) {
			if(itemHeldText.text != heldStack.GetItem().GetDisplayName()) {
				itemHeldText.text = heldStack.GetItem().GetDisplayName();
			}
		} else if(itemHeldText.text.Length > 0) {
			itemHeldText.text = string.Empty;
		}
		// Each hotbar slot's first child Image is recoloured only when the selection changes.
		if(lastSlot != currSlot) {
			for(int i = 0; i < slotFolders[0].transform.childCount; i++) {
				Image img = slotFolders[0].transform.GetChild(i).GetChild(0).GetComponent<Image>();
				img.color = slotColor;
				if(i == currSlot) {
					img.color = slotColorOver;
				}
			}
			lastSlot = currSlot;
		}

		bool showList = Input.GetButton("Player List");
		if(showList) {
			// The list is filled once when it opens and is not refreshed while the button stays
			// held.
			if(!playerList.activeSelf) {
				if(ChatManager.singleton != null) {
					playerList.SetActive(true);
					string[] names = ChatManager.singleton.playersList;
					playerList.transform.Find("Text Title").GetComponent<Text>().text = "Player List: "+names.Length+"/"+ChatManager.singleton.playersMax;
					string col1 = string.Empty;
					string col2 = string.Empty;
					for(int i = 0; i < names.Length; i++) {
						string name = names[i];
						// Indices 0 to 14 go in the first column; for example, 20 players give 15
						// names in column 1 and 5 in column 2.
						if(i <= 14) {
							col1 = col1 + name + '\n';
						} else {
							col2 = col2 + name + '\n';
						}
					}
					playerList.transform.Find("Text 1").GetComponent<Text>().text = col1;
					playerList.transform.Find("Text 2").GetComponent<Text>().text = col2;
				}
			}
		} else {
			if(playerList.activeSelf) {
				playerList.SetActive(false);
			}
		}
	}
}
