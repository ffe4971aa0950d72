using UnityEngine;

/// <summary>
/// In-game window manager of the "map" scene. Keeps at most one window open ("inventory", "pause"
/// or "death"), sets it active and gives it its JalveVo.GUI OnOpened / OnClosed calls.
/// </summary>
public class GUIManager : MonoBehaviour {

	public GameObject guiInventory;
	public GameObject guiPause;
	public GameObject guiDeath;

	private string openGUI;

	public bool IsGUIOpen(){
		return openGUI != null;
	}

	/// <summary>
	/// null closes every window and "closeDeathMenu" closes the death menu only. Opening the window
	/// already open, an unknown name, or any other window while the death menu is up does nothing.
	/// </summary>
	public void OpenGUI(string par1){
		if(par1 == "closeDeathMenu"){
			if(openGUI == "death"){
				CloseGUIs();
			}
			return;
		}
		if(par1 == openGUI || (openGUI == "death" && par1 != null)){
			return;
		}
		GameObject window = GetWindow(par1);
		GameObject player = GameObjectUtil.GetLocalPlayer();
		if(par1 != null && (window == null || (par1 == "inventory" && player == null))){
			return;
		}
		CloseGUIs();
		if(window == null){
			return;
		}
		// Activated first, so a window that starts inactive runs its Awake before it is filled.
		window.SetActive(true);
		openGUI = par1;
		if(par1 == "inventory"){
			window.GetComponent<GUIContainerPlayer>().OnOpenedContainer(player.GetComponent<ContainerInventory>());
		}
		window.GetComponent<JalveVo.GUI>().OnOpened();
	}

	private void CloseGUIs(){
		GameObject window = GetWindow(openGUI);
		openGUI = null;
		if(window != null){
			window.GetComponent<JalveVo.GUI>().OnClosed();
			window.SetActive(false);
		}
	}

	private GameObject GetWindow(string par1){
		if(par1 == "inventory"){
			return guiInventory;
		}
		if(par1 == "pause"){
			return guiPause;
		}
		if(par1 == "death"){
			return guiDeath;
		}
		return null;
	}

	public static GUIManager Instance(){
		GameObject manager = GameObject.FindGameObjectWithTag("GUIManager");
		if(manager != null){
			return manager.GetComponent<GUIManager>();
		}
		return null;
	}
}
