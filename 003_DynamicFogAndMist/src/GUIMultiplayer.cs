/*
 * Drives the server browser menu. Update polls the master client's host list every frame and keeps
 * only hosts whose version matches the game and whose official flag fits the chosen tab. It hands
 * those hosts to the SetupServerSlots coroutine, which rebuilds one slot per host under the
 * viewport. Clicking a slot makes it the selected server, whose details UpdateDisplayedServer
 * writes into the info panel on open, on selection, on refresh replies and once a second. Buttons
 * switch tabs, refresh, connect to the selected slot or a typed address, and open links from the
 * menu handler's download data; connection tries share a two-second cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class GUIMultiplayer : MonoBehaviour, IMenuGUI
{
    public AudioClip buttonSound;
    public GameObject serverInformation;
    public GameObject serverSlotPrefab;
    public GameObject viewportContent;

    public InputField directConnectInfo;
    public InputField directConnectInfoPort;
    public Button buttonRefreshList;
    public Button buttonRefreshServer;

    /// <summary>
    /// Holds the hosts accepted from the last polled list; Update clears and refills it on every
    /// frame in which the master client still holds a non-empty list.
    /// </summary>
    public List<HostDataWrap> serverListData = new List<HostDataWrap>();
    private GUISlotServer selectedServerSlot;

    /// <summary>
    /// Seconds left before another connect or server refresh is allowed; those actions set it to 2,
    /// and Update counts it down until it drops just below zero.
    /// </summary>
    private float connectionAttempt = 0;

    /// <summary>
    /// Seconds since the info panel was last redrawn; it is reset once it reaches 1.
    /// </summary>
    private float tickDisplayedServer = 0f;

    private int listDisplayed = 0; // 0 = community servers, 1 = official servers

    /// <summary>
    /// True while SetupServerSlots runs, so only one rebuild of the slots runs at a time.
    /// </summary>
    bool isLoadingList = false;

    // Update is called once per frame
    void Update()
    {
        if (connectionAttempt >= 0.0f)
        {
            connectionAttempt -= Time.deltaTime;
        }
              
        tickDisplayedServer += Time.deltaTime;
        if (tickDisplayedServer >= 1.0f)
        {
            UpdateDisplayedServer();
            tickDisplayedServer = 0.0f;
        }

        

        // Without a master client no list is processed, but the panel still refreshes.
        if (NetworkMasterClient.singleton != null)
        {
            
            // The list is only cleared when a rebuild starts. While a rebuild runs, the same list
            // is filtered again each frame, and the next rebuild, once isLoadingList drops, starts
            // from the newest copy.
            if (listDisplayed == 0 && NetworkMasterClient.singleton.PollHostList() != null && NetworkMasterClient.singleton.PollHostList().Length != 0)
            {
                MasterMsgTypes.Room[] serverList = NetworkMasterClient.singleton.PollHostList();
            
                serverListData.Clear();

                for (int i = 0; i < serverList.Length; i++)
                {
                    // Community tab: non-official hosts whose version string equals the game's
                    // exactly; hosts on other versions never appear.
                    if ((!serverList[i].official) && (serverList[i].version.Equals(SettingsManager.GAME_VERSION)))
                    {
                        HostDataWrap hostDataW = new HostDataWrap(serverList[i]);
                        serverListData.Add(hostDataW);
                    }
                }

                if (isLoadingList == false)
                {
                    isLoadingList = true;
                    StartCoroutine(SetupServerSlots());
                    // The coroutine has already copied serverListData before its first yield, so
                    // clearing here only stops the same list from starting another rebuild on the
                    // next frame.
                    NetworkMasterClient.singleton.ClearHostList();
                }
            }

            if (listDisplayed == 1 && NetworkMasterClient.singleton.PollHostList() != null && NetworkMasterClient.singleton.PollHostList().Length != 0)
            {
                MasterMsgTypes.Room[] serverList = NetworkMasterClient.singleton.PollHostList();

                print("Official list: " + serverList.Length);

                serverListData.Clear();

                for (int i = 0; i < serverList.Length; i++)
                {
                    // Official tab: the same filter, but with the official flag required.
                    if ((serverList[i].official) && (serverList[i].version.Equals(SettingsManager.GAME_VERSION)))
                    {
                        HostDataWrap hostDataW = new HostDataWrap(serverList[i]);
                        serverListData.Add(hostDataW);
                    }
                }
                
                if (isLoadingList == false)
                {
                    isLoadingList = true;
                    StartCoroutine(SetupServerSlots());
                    NetworkMasterClient.singleton.ClearHostList();
                }

            }

            
        }

    }

    /// <summary>
    /// Called when the menu GUI is opened.
    /// </summary>
    public void OnGUIOpened()
    {
        selectedServerSlot = null;
        UpdateDisplayedServer();
        
        if(NetworkMasterClient.singleton != null)
        {
            // Opening always starts on the community tab; every list request in this menu passes
            // index 0.
            NetworkMasterClient.singleton.RequestHostList(0);
            listDisplayed = 0;
        }
    }

    /// <summary>
    /// Called when the menu GUI is closed.
    /// </summary>
    public void OnGUIClosed()
    {

    }

    /// <summary>
    /// Called when a button is clicked within this GUI.
    /// </summary>
    /// <param name="par1">
    /// The button index.
    /// </param>
    public void OnButtonClicked(int par1)
    {
        // The click sound plays for every index, including ones that do nothing.
        AudioSource.PlayClipAtPoint(buttonSound, Camera.main.transform.position);

        // Indexes 1 and 2 switch tabs and request the list again; the slots are replaced once
        // Update sees the new list.
        if (par1 == 1)
        {
            listDisplayed = 1;
            NetworkMasterClient.singleton.RequestHostList(0);
        }
        if (par1 == 2)
        {
            listDisplayed = 0;
            NetworkMasterClient.singleton.RequestHostList(0);
        }
        if (par1 == 3)
        {
            
        }
        if (par1 == 4)
        {
            
        }
        if (par1 == 6)
        {
            
        }
        if (par1 == 7)
        {

        }
        if (par1 == 8)
        {
            
        }

        // Refreshes the list; the button is disabled for 4 seconds and turned back on by
        // EnableListButton, which Invoke calls by name.
        if (par1 == 9)
        {

            NetworkMasterClient.singleton.RequestHostList(0);
            buttonRefreshList.interactable = false;
            Invoke("EnableListButton", 4f);
        }

        // Joins the selected server only after the cooldown, when it has a free place and its
        // version matches ignoring case; for example, 8/8 players makes no attempt.
        if (par1 == 10 && selectedServerSlot != null && connectionAttempt <= 0.0f && selectedServerSlot.hostDataWrap.roomData.playerCount < selectedServerSlot.hostDataWrap.roomData.playerLimit && selectedServerSlot.hostDataWrap.roomData.version.ToLower().Equals(SettingsManager.GAME_VERSION.ToLower()))
        {
            print("Attempting Connection");
            NetworkManager nManager = NetworkManager.singleton;
            nManager.networkAddress = selectedServerSlot.hostDataWrap.roomData.hostIp;
            nManager.networkPort = selectedServerSlot.hostDataWrap.roomData.hostPort;
            nManager.StartClient();
            // Starts the 2-second cooldown so repeated clicks don't start the client again.
            connectionAttempt = 2.0f;
        }

        if (par1 == 11)
        {
            string iPToConnect = directConnectInfo.text;
            string portToConnect = directConnectInfoPort.text;
            // Requires more than 3 characters of address. An empty port field keeps the
            // NetworkManager's current port; a port that is not a number makes no attempt.
            if (iPToConnect != null && iPToConnect.Length > 3 && connectionAttempt <= 0.0f && NetworkManager.singleton != null)
            {
                if (portToConnect != null && portToConnect.Length > 0)
                {
                    int portInt;
                    if (!int.TryParse(portToConnect, out portInt))
                        return;
                    NetworkManager.singleton.networkPort = portInt;
                }
                print("Starting Client: " + iPToConnect);
                NetworkManager.singleton.networkAddress = iPToConnect;
                NetworkManager.singleton.StartClient();
                connectionAttempt = 2.0f;
            }
        }

        // Pings the selected server again and asks the master client for fresh room data, which
        // arrives in OnHostRefreshed. This shares the cooldown used for connecting.
        if(par1 == 12 && selectedServerSlot != null && connectionAttempt <= 0.0f)
        {
            connectionAttempt = 2.0f;
            selectedServerSlot.RefreshPing();
            NetworkMasterClient.singleton.RequestHostInformation(selectedServerSlot.hostDataWrap.roomData.UUID, OnHostRefreshed);
            buttonRefreshServer.interactable = false;
            Invoke("EnableServerButton", 4f);
        }

        if (par1 == 20)
        {
            // Indexes 20 to 22 open links taken from the menu handler's download data; a value of
            // 2 characters or fewer counts as not set.
            string usData = (string)GUIHandlerMenu.singleton.downloadData["ushost"];
            if (usData != null && usData.Length > 2)
            {
                Application.OpenURL(usData);
            }
        }

        if (par1 == 21)
        {
            string euData = (string)GUIHandlerMenu.singleton.downloadData["euhost"];
            if (euData != null && euData.Length > 2)
            {
                Application.OpenURL(euData);
            }
        }

        if (par1 == 22)
        {
            string dwData = (string)GUIHandlerMenu.singleton.downloadData["download"];
            if (dwData != null && dwData.Length > 2)
            {
                Application.OpenURL(dwData);
            }
        }



    }

    /// <summary>
    /// Called when this client was disconnected from any server.
    /// </summary>
    /// <param name="par1"></param>
    public void OnDisconnected(NetworkConnection par1)
    {

    }

    public void EnableListButton()
    {
        buttonRefreshList.interactable = true;
    }

    public void EnableServerButton()
    {
        buttonRefreshServer.interactable = true;
    }

    /// <summary>
    /// Called when the player clicks on a server slot.
    /// </summary>
    /// <param name="par1"></param>
    public void OnServerClicked(GUISlotServer par1)
    {
        selectedServerSlot = par1;
        UpdateDisplayedServer();
    }

    public void OnHostRefreshed(MasterMsgTypes.Room par1)
    {
        // A reply is applied only if the same server, matched by UUID, is still selected; a reply
        // for a server deselected in the meantime is dropped.
        if(selectedServerSlot != null && selectedServerSlot.hostDataWrap.roomData.UUID.Equals(par1.UUID))
        {
            // Replacing the slot's data restarts its display coroutine, so the RefreshPing call
            // below has no effect while that coroutine runs.
            selectedServerSlot.SetHostdata(this, new HostDataWrap(par1));
            selectedServerSlot.RefreshPing();
            UpdateDisplayedServer();
        }
    }

    public void UpdateDisplayedServer()
    {
        // The five text children are looked up by name on every call, so these names must match
        // the panel's children.
        Text textServerName = serverInformation.transform.Find("Text Server Name").GetComponent<Text>();
        Text textServerIP = serverInformation.transform.Find("Text Server IP").GetComponent<Text>();
        Text textServerPlayers = serverInformation.transform.Find("Text Server Player").GetComponent<Text>();
        Text textServerPing = serverInformation.transform.Find("Text Server Ping").GetComponent<Text>();
        Text textServerVersion = serverInformation.transform.Find("Text Server Version").GetComponent<Text>();
        

        if(selectedServerSlot != null)
        {
            textServerName.text = selectedServerSlot.hostDataWrap.roomData.comment;
            textServerIP.text = "IP: " + selectedServerSlot.hostDataWrap.GetIPCleanedUp() + ":" + selectedServerSlot.hostDataWrap.roomData.hostPort;
            textServerPlayers.text = "Players: " + selectedServerSlot.hostDataWrap.roomData.playerCount + "/" + selectedServerSlot.hostDataWrap.roomData.playerLimit;
            textServerPing.text = "Ping: " + selectedServerSlot.hostDataWrap.pingInMS + "ms";
            textServerVersion.text = "Version: " + selectedServerSlot.hostDataWrap.roomData.version;
        }
        else
        {
            textServerName.text = "No Selected Server";
            textServerIP.text = "IP: Yes, you do.";
            textServerPlayers.text = "Players: -";
            textServerPing.text = "Ping: -";
            textServerVersion.text = "Version: -";
        }
    }
    

    public IEnumerator SetupServerSlots()
    {
        // A list that arrives while this runs replaces serverListData; this build keeps to the hosts it began with.
        List<HostDataWrap> hosts = new List<HostDataWrap>(serverListData);
        int amount = hosts.Count;
        // The content height is 40 per host plus 10; for example, 5 hosts give 210.
        int contentSize = (40 * amount) + 10;

        // Destroys every child except index 0, the template slot that is reused for the first
        // host. The waits let Unity finish its deferred destroys, so later child indices count
        // only the template and the new slots.
        for (int i = viewportContent.transform.childCount - 1; i > 0; i--)
        {
            Destroy(viewportContent.transform.GetChild(i).gameObject);
            yield return new WaitForSeconds(0.01f);
        }
        
        yield return new WaitForSeconds(0.25f);

        viewportContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0.0f, contentSize);
        // With no host the template shows nothing and can't be picked.
        serverSlotPrefab.SetActive(amount > 0);

        for (int i = 0; i < amount; i++)
        {

            // Host 0 uses the template. Every other host gets a copy under the same parent, moved
            // down 40 units per index; index 3, for example, sits 120 below the template.
            if (i != 0)
            {
                GameObject newSlot = Instantiate(serverSlotPrefab);
                newSlot.transform.SetParent(serverSlotPrefab.transform.parent);
                newSlot.transform.position = serverSlotPrefab.transform.position;
                newSlot.transform.localPosition = serverSlotPrefab.transform.localPosition;
                newSlot.transform.localScale = serverSlotPrefab.transform.localScale;

                RectTransform newSlotRT = newSlot.GetComponent<RectTransform>();
                newSlotRT.localPosition = new Vector3(newSlotRT.localPosition.x, newSlotRT.localPosition.y - i * 40, newSlotRT.localPosition.z);
            }




            // Relies on the template being child 0 of viewportContent and on each copy being added
            // last, so child i is the slot for host i.
            Transform serverSlotTransform = viewportContent.transform.GetChild(i);
            GUISlotServer serverSlot = serverSlotTransform.GetComponent<GUISlotServer>();
            serverSlot.SetHostdata(this, hosts[i]);

            // Slots fill in one every 0.1 seconds, and each one starts its own ping.
            yield return new WaitForSeconds(0.1f);


        }

        // The next polled list can start a rebuild again from here.
        isLoadingList = false;
        
    }

    public void FilterLoadedListPlayers()
    {

    }

    /// <summary>
    /// Returns the name/id of this menu.
    /// Used for opening this menu using the GUIManager, by calling the OpenGUI method.
    /// </summary>
    public string GetName()
    {
        return "serverlist";
    }
}
