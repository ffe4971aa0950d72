/*
 * One row of the server list. It shows a host's name, player count and ping in its child texts 1
 * to 3, measures the ping in a coroutine, and reports clicks to the GUIMultiplayer found among its
 * parents. GUIMultiplayer fills the row through SetHostdata and asks for new pings through
 * RefreshPing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GUISlotServer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    private GUIMultiplayer guiMultiplayer;
    public HostDataWrap hostDataWrap;
    private string lastPing;
    private bool mouseOver = false;
    /// <summary>
    /// True while DisplayHostData runs; RefreshPing does nothing during that time, but SetHostdata
    /// starts a new run regardless.
    /// </summary>
    private bool isSettingUpDisplay = false;

    private ConnectionTesterStatus testConResults;

    /// <summary>
    /// Called by the GUIMultiplayer class in the same class.
    /// </summary>
    /// <param name="par1"></param>
    public void SetHostdata(GUIMultiplayer par1, HostDataWrap par2)
    {
        hostDataWrap = par2;
        StartCoroutine(DisplayHostData());
    }

    /// <summary>
    /// Displays the host data of this slot and measures the ping to the host.
    /// </summary>
    private IEnumerator DisplayHostData()
    {
        isSettingUpDisplay = true;
        transform.GetChild(1).GetComponent<Text>().text = hostDataWrap.roomData.comment;
        transform.GetChild(2).GetComponent<Text>().text = string.Empty + hostDataWrap.roomData.playerCount + "/" + hostDataWrap.roomData.playerLimit;
        
        yield return new WaitForSeconds(0.05f);

        // 999 is shown while the ping is in flight, and it stays if the ping times out.
        hostDataWrap.pingInMS = 999;
        transform.GetChild(3).GetComponent<Text>().text = hostDataWrap.pingInMS + "ms";

        float tickPing = 0.0f;

        Ping ping = new Ping(hostDataWrap.GetConnectionIPCleanedUp());

        while (ping.isDone == false)
        {
            tickPing += Time.deltaTime;
            // Gives up after 9 seconds, and the slot keeps showing 999.
            if (tickPing > 9.0f)
            {
                break;
            }
            yield return 0;
        }

        // A ping that finished inside the loop replaces 999 with its measured time.
        if (ping.isDone)
        {
            hostDataWrap.pingInMS = ping.time;
        }
        transform.GetChild(3).GetComponent<Text>().text = hostDataWrap.pingInMS + "ms";

        isSettingUpDisplay = false;
    }

    public void RefreshPing()
    {
        if (isSettingUpDisplay == false)
        {
            StartCoroutine(DisplayHostData());
        }
        
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseOver = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are forwarded only while the enter and exit events have the pointer marked as
        // over this slot.
        if (mouseOver == true)
        {
            GUIMultiplayer script = GetComponentInParent<GUIMultiplayer>();
            script.OnServerClicked(this);
        }
        
    }


}
