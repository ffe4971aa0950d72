/*
 * Handles the death menu's two buttons. One respawns the local player and closes the menu through
 * GUIManager. The other leaves to the menu scene: a host saves player data and stops hosting, and
 * a pure client only stops its client. Opening the menu plays its open animation.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class IngameDeathMenuManager : MonoBehaviour, JalveVo.GUI 
{
    public AudioClip buttonSound;

    /// <summary>
    /// OnMenuAppears turns both buttons back on.
    /// </summary>
    public GameObject button1;
    public GameObject button2;
    
    #region CodeImplementation
    public void OnMenuAppears()
    {
        button1.SetActive(true);
        button2.SetActive(true);
    }

    #endregion


    public void OnButtonClicked(int par1)
    {
        if (par1 == 1)
        {
            // Respawn
            GameObjectUtil.GetLocalPlayer().GetComponent<EntityPlayer>().InitRespawn();
            GUIManager.Instance().OpenGUI("closeDeathMenu");
        }

        if (par1 == 2)
        {
            EntityPlayer entityPlayer = GameObjectUtil.GetLocalPlayer().GetComponent<EntityPlayer>();
            // The host saves its data before StopHost, which shuts down its server and its client
            // together.
            if (entityPlayer.isLocalPlayer && entityPlayer.isServer)
            {
                entityPlayer.SavePlayerData();
                NetworkManager.singleton.StopHost();
                SceneManager.LoadScene("menu");
                return;
            }
            // Both leave paths return before the click sound below plays.
            if (entityPlayer.isClient && !entityPlayer.isServer)
            {
                NetworkManager networkManager = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<NetworkManager>();
                networkManager.StopClient();
                SceneManager.LoadScene("menu");
                return;
            }
        }
        
        AudioSource.PlayClipAtPoint(buttonSound, GameObjectUtil.GetLocalPlayer().transform.position);
    }

    public void OnOpened()
    {
        base.GetComponent<Animation>().Play("Death Menu Open");
    }

    public void OnClosed()
    {

    }
}
