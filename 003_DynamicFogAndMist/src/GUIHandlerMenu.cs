using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;
using SimpleJSON;
using System.Net;
using System.IO;

public class GUIHandlerMenu : MonoBehaviour
{
    public AudioClip buttonSound;
    [HideInInspector]
    public JSONObject downloadData = new JSONObject();

    public Text textLoadingScene;
    public Image imageLoading;

    [Space(10)]
    public GameObject[] menus;

    [Space(10)]
    public Text playerStats;
    public Text gameVersion;

    private bool isButtonPressed = false;
    private int buttonID;

    public static GUIHandlerMenu singleton;
    public static string webHost = "203.0.113.10";

    private bool lastConnected = false;

    private List<string> news = new List<string>();
    private List<string> changelog = new List<string>();
    private string openGUI = "home";

    /// <summary>
    /// Unity method that is called on initialization.
    /// </summary>
    public void Awake()
    {
        // Awake runs before any Start, so other objects can use the singleton from their own
        // Start; if several instances exist, the last one to wake wins.
        singleton = this;
    }

    /// <summary>
    /// Unity method called once before the first frame.
    /// </summary>
    public void Start()
    {
        // These three requests run synchronously, one after another, before the loading widgets
        // are hidden. A failure is logged and leaves that list or downloadData unchanged.
        RetrieveNews();
        RetrieveChangelog();
        RetrieveClientInformation();

        textLoadingScene.gameObject.SetActive(false);
        imageLoading.gameObject.SetActive(false);

        SettingsManager.LoadClientConfigSettings();
    }

    /// <summary>
    /// Unity method that is called every frame.
    /// </summary>
    public void Update()
    {
        /**Process the data from the button link on the menu. */
        if(isButtonPressed)
        {
            // Presses are only recorded by the UI callbacks and acted on here. If several arrive
            // in one frame, only the last buttonID is processed.
            ProcessButtonPress();
            isButtonPressed = false;
        }

        // This reacts only when the connection state changes. Connecting shows the loading state,
        // and disconnecting returns to the home menu.
        if(NetworkManager.singleton != null && lastConnected != NetworkManager.singleton.IsClientConnected())
        {
            SetLoading(NetworkManager.singleton.IsClientConnected());
            lastConnected = NetworkManager.singleton.IsClientConnected();
        }

        if(!gameVersion.text.Equals(SettingsManager.GAME_VERSION))
        {
            gameVersion.text = SettingsManager.GAME_VERSION;
        }
    }

    /// <summary>
    /// <para>Process the data from the button link on the menu.</para>
    /// <para>ProcessButtonPress.</para>
    /// </summary>
    private void ProcessButtonPress()
    {
        ClientManager clientManager = ClientManager.Instance();

        /**Verify the button clicked and do a specific action */
        //Home
        if (buttonID == 1)
        {
            OpenGUI("home");
        }
        //New Game
        if (buttonID == 2)
        {
            /**Erase the saved data */
            SavedDataManager.ClearSavedData();
            // Saved data is erased before the host starts, so a new game cannot pick up the old
            // save.
            SetLoading(true);
            NetworkManager.singleton.StartHost();
        }
        //Multiplayer
        if (buttonID == 3)
        {
            OpenGUI("serverlist");
        }
        //Options
        if (buttonID == 4)
        {
            OpenGUI("options");
        }
        //Exit
        if (buttonID == 5)
        {
            print("Good Bye...");
            clientManager.QuitGame();
        }
        //Continue
        if (buttonID == 6)
        {
            // This is the same start as New Game, except that the saved data is kept.
            SetLoading(true);
            NetworkManager.singleton.StartHost();
        }
        // The click sound plays for every ID, including unmatched ones. It needs Camera.main to
        // exist.
        AudioSource.PlayClipAtPoint(buttonSound, Camera.main.transform.position);
    }

    /// <summary>
    /// <para>Set the below GUI elements as loading mode.</para>
    /// <para>SetLoading.</para>
    /// </summary>
    /// <param name="par1">par1.</param>
    public void SetLoading(bool par1)
    {
        if(par1)
        {
            // Loading mode relies on the first three children of this transform being the visible
            // menu content.
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(true);
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(2).gameObject.SetActive(true);
            OpenGUI("home");
        }

        textLoadingScene.gameObject.SetActive(par1);
        imageLoading.gameObject.SetActive(par1);
    }

    /// <summary>
    /// <para>Called when the dropdown was clicked.</para>
    /// <para>OnDropdownClicked.</para>
    /// </summary>
    /// <param name="par1">par1.</param>
    public void OnDropdownClicked(Dropdown par1)
    {
        isButtonPressed = true;

        // Dropdown index 0 maps to New Game (ID 2) and index 1 maps to Continue (ID 6).
        if(par1.value == 0)
        {
            buttonID = 2;
        }
        if(par1.value == 1)
        {
            buttonID = 6;
        }
    }

    /// <summary>
    /// <para>Called when the button was clicked.</para>
    /// <para>OnButtonPressed.</para>
    /// </summary>
    /// <param name="par1">par1.</param>
    public void OnButtonPressed(int par1)
    {
        /**Set the button state logged */
        isButtonPressed = true;
        buttonID = par1;
    }

    /// <summary>
    /// <para>Called to close the menus.</para>
    /// <para>CloseGUIs.</para>
    /// </summary>
    private void CloseGUIs()
    {
        foreach(GameObject menu in menus)
        {
            // Only active menus receive OnGUIClosed, and they get it before they are deactivated.
            if(menu.activeSelf)
            {
                IMenuGUI eventGUI = menu.GetComponent<IMenuGUI>();

                if(eventGUI != null)
                {
                    eventGUI.OnGUIClosed();
                }

                menu.SetActive(false);
            }
        }
    }

    /// <summary>
    /// <para>Used to open a specific GUI.</para>
    /// <para>OpenGUI.</para>
    /// </summary>
    /// <param name="par1">par1.</param>
    public void OpenGUI(string par1)
    {
        // Reopening the GUI already recorded as open does nothing, so OnGUIOpened does not fire
        // again.
        if(this.openGUI.Equals(par1))
        {
            return;
        }

        bool check = false;

        // The name is checked before anything is closed, so an unknown name leaves the current
        // menu open. Every entry in menus must carry an IMenuGUI component.
        foreach(GameObject menu in menus)
        {
            IMenuGUI eventGUI = menu.GetComponent<IMenuGUI>();

            if(eventGUI.GetName().Equals(par1))
            {
                check = true;
            }
        }

        if(!check)
        {
            return;
        }

        // The old menu is closed before the new one opens, so OnGUIClosed always runs before
        // OnGUIOpened.
        CloseGUIs();

        foreach(GameObject menu in menus)
        {
            IMenuGUI eventGUI = menu.GetComponent<IMenuGUI>();

            if(eventGUI.GetName().Equals(par1))
            {
                menu.SetActive(true);
                eventGUI.OnGUIOpened();
                // openGUI is updated only after a matching menu has opened.
                this.openGUI = par1;
                return;
            }
        }
        return;
    }

    /// <summary>
    /// <para>Retrieve the news text at the website.</para>
    /// <para>RetrieveNews.</para>
    /// </summary>
    public void RetrieveNews()
    {
        try
        {
            using WebClient client = new WebClient();
            Stream stream = client.OpenRead("http://" + webHost + "/uploads/craftingdeadstandalone/NEWS.txt");
            using StreamReader reader = new StreamReader(stream);
            // The list is cleared only after the stream opened, so a failed connection keeps the
            // earlier news.
            news.Clear();

            string str = string.Empty;

            // ReadLine strips line terminators, so each entry holds one line without its newline.
            while((str = reader.ReadLine()) != null)
            {
                news.Add(str);
            }
        }
        catch(System.Exception e)
        {
            print("Failed to retrieve the News :(");
            print(e.StackTrace);
        }
    }

    /// <summary>
    /// <para>Retrieve the changelog text at the website.</para>
    /// <para>RetrieveChangelog.</para>
    /// </summary>
    public void RetrieveChangelog()
    {
        try
        {
            using WebClient client = new WebClient();
            Stream stream = client.OpenRead("http://" + webHost + "/uploads/craftingdeadstandalone/CHANGELOG.txt");
            using StreamReader reader = new StreamReader(stream);
            changelog.Clear();

            string str = string.Empty;

            while((str = reader.ReadLine()) != null)
            {
                changelog.Add(str);
            }
        }
        catch(System.Exception e)
        {
            print("Failed to retrieve the Changelog :(");
            print(e.StackTrace);
        }
    }

    /// <summary>
    /// <para>Retrieve and save all client files needed to play.</para>
    /// <para>RetrieveClientInformation.</para>
    /// </summary>
    public void RetrieveClientInformation()
    {
        try
        {
            using WebClient client = new WebClient();
            Stream stream = client.OpenRead("http://" + webHost + "/uploads/craftingdeadstandalone/CLIENT.txt");
            using StreamReader reader = new StreamReader(stream);
            // A root that is not a JSON object makes this cast throw. The exception is caught, and
            // downloadData keeps its previous value.
            downloadData = (JSONObject)JSONNode.Parse(reader.ReadToEnd());
        }
        catch(System.Exception e)
        {
            print("Failed to retrieve client info :(");
            print(e.StackTrace);
        }
    }

    /// <summary>
    /// <para>Retrives the news array length.</para>
    /// <para>GetNewsLength.</para>
    /// </summary>
    /// <returns>The result of retrieving the news array length.</returns>
    public int GetNewsLength()
    {
        return news.Count;
    }

    /// <summary>
    /// <para>Retrives the changelog array length.</para>
    /// <para>GetChangelogLength.</para>
    /// </summary>
    /// <returns>The result of retrieving the changelog array length.</returns>
    public int GetChangelogLength()
    {
        return changelog.Count;
    }

    /// <summary>
    /// <para>Append all elements of the list in one string var.</para>
    /// <para>GetNewsInOneLine.</para>
    /// </summary>
    /// <returns>The result of the news elements.</returns>
    public string GetNewsInOneLine()
    {
        string res = string.Empty;
        foreach(string str in news)
        {
            // Each line gets a trailing newline, so ["a","b"] gives "a\nb\n", and an empty list
            // gives an empty string.
            res += str + "\n";
        }
        return res;
    }

    /// <summary>
    /// <para>Append all elements of the list in one string var.</para>
    /// <para>GetChangelogInOneLine.</para>
    /// </summary>
    /// <returns>The result of the changelog elements.</returns>
    public string GetChangelogInOneLine()
    {
        string res = string.Empty;
        foreach(string str in changelog)
        {
            res += str + "\n";
        }
        return res;
    }
}
