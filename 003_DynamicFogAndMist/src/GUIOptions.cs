using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tabbed options menu. Every child with a SettingEvent in the three tabs reads its value from
/// SettingsManager.
/// </summary>
public class GUIOptions : MonoBehaviour, IMenuGUI
{
    public AudioClip buttonSound;

    public GameObject tabGeneral;
    public GameObject tabVideo;
    public GameObject tabAudio;

    /// <summary>
    /// Called when the menu GUI is opened.
    /// </summary>
    public void OnGUIOpened()
    {
        // Loads values when the menu opens so the controls reflect stored settings.
        LoadSettings();
    }

    /// <summary>
    /// Called when the menu GUI is closed.
    /// </summary>
    public void OnGUIClosed()
    {
        // Closing saves and then applies, so leaving the menu keeps changes even without the apply
        // button.
        SettingsManager.SaveClientConfigSettings();
        SettingsManager.ApplyClientSettings();
    }

    /// <summary>
    /// Called when a button is clicked within this GUI.
    /// </summary>
    /// <param name="par1">
    /// The button index.
    /// </param>
    public void OnButtonClicked(int par1)
    {
        if (par1 == 1)
        {
            // Each tab switch reloads all controls, including the display dropdown, which rebuilds
            // its resolution list.
            LoadSettings();
            tabGeneral.SetActive(true);
            tabVideo.SetActive(false);
            tabAudio.SetActive(false);
        }

        if(par1 == 2)
        {
            LoadSettings();
            tabGeneral.SetActive(false);
            tabVideo.SetActive(true);
            tabAudio.SetActive(false);
        }

        if (par1 == 3)
        {
            LoadSettings();
            tabGeneral.SetActive(false);
            tabVideo.SetActive(false);
            tabAudio.SetActive(true);
        }

        if (par1 == 5)
        {
            SettingsManager.SaveClientConfigSettings();
            SettingsManager.ApplyClientSettings();
        }



        AudioSource.PlayClipAtPoint(buttonSound, Camera.main.transform.position);
    }

    /// <summary>
    /// Only direct children of each tab are scanned. Controls nested deeper are not loaded.
    /// </summary>
    public void LoadSettings()
    {
        foreach(Transform tabChild in tabGeneral.transform)
        {
            if(tabChild.GetComponent<SettingEvent>() != null)
            {
                tabChild.GetComponent<SettingEvent>().LoadSetting();
            }
        }

        foreach (Transform tabChild in tabVideo.transform)
        {
            if (tabChild.GetComponent<SettingEvent>() != null)
            {
                tabChild.GetComponent<SettingEvent>().LoadSetting();
            }
        }

        foreach (Transform tabChild in tabAudio.transform)
        {
            if (tabChild.GetComponent<SettingEvent>() != null)
            {
                tabChild.GetComponent<SettingEvent>().LoadSetting();
            }
        }

    }

    /// <summary>
    /// Returns the name/id of this menu.
    /// Used for opening this menu using the GUIManager, by calling the OpenGUI method.
    /// </summary>
    public string GetName()
    {
        return "options";
    }
}
