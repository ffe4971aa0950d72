/*
 * Handles the pause menu's buttons: 0 resumes by asking GUIManager to open no GUI, 2 quits to the
 * menu scene, and 3 exits the application. Quitting to the menu starts the fade if one is set. A
 * host then saves player data and stops hosting, while a pure client stops its client, and both
 * load the menu scene.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class IngameMenuManager : MonoBehaviour, JalveVo.GUI
{
    public AudioClip buttonSound;

    public ImageFading fade;


    /// <summary>
    /// Called when a button is clicked within this GUI.
    /// </summary>
    /// <param name="par1">
    /// The button index.
    /// </param>
    public void OnButtonClicked(int par1)
	{
		if (par1 == 0)
		{
            // Resume Game
            GUIManager.Instance().OpenGUI(null);
		}
		if (par1 == 1)
		{
            // Option
		}
        if (par1 == 2)
        {
            // Quit Game
            EntityPlayer entityPlayer = EntityPlayer.localEntityPlayer;

            // Without a local player, quitting does nothing and plays no sound.
            if (entityPlayer == null)
            {
                return;
            }

            if(fade != null)
            {
                fade.FadeToImage();
            }

            if (entityPlayer.isLocalPlayer && entityPlayer.isServer)
            {
                entityPlayer.SavePlayerData();
                NetworkManager.singleton.StopHost();
                SceneManager.LoadScene("menu");
                return;
            }
            if (entityPlayer.isClient && !entityPlayer.isServer)
            {
                NetworkManager networkManager = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<NetworkManager>();
                networkManager.StopClient();
                SceneManager.LoadScene("menu");
                return;
            }
        }
		if (par1 == 3)
		{
            // Exit Game
            Application.Quit();
		}

        // The click sound plays at the local player's position, so it is skipped when there is no
        // local player; the leave paths return before reaching it.
        if (EntityPlayer.localEntityPlayer != null)
        {
            AudioSource.PlayClipAtPoint(buttonSound, EntityPlayer.localEntityPlayer.transform.position);
        }
    }

    public void OnOpened()
    {

    }

    public void OnClosed()
    {

    }
}
