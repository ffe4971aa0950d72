using UnityEngine;
using UnityEngine.UI;

public class GUIHome : MonoBehaviour, IMenuGUI
{
    public Text textNews;
    public Text textChangelog;
    public RectTransform contentChangelog;
    private bool first = true;

    /// <summary>Called on the GUI opener. </summary>
    public void OnGUIOpened()
    {
        // A GUIHandlerMenu must exist on this object or one of its parents.
        GUIHandlerMenu guiHandler = GetComponentInParent<GUIHandlerMenu>();
        // Each changelog line takes 17 units of height at a fixed width of 400, so 30 lines give a
        // height of 510.
        contentChangelog.sizeDelta = new Vector2(400, 17 * guiHandler.GetChangelogLength());

        textNews.text = guiHandler.GetNewsInOneLine();
        textChangelog.text = guiHandler.GetChangelogInOneLine();
    }

    /// <summary>Called on each frame. </summary>
    public void Update()
    {
        if (first)
        {
            // The handler starts with openGUI set to "home", so OpenGUI("home") returns early.
            // This first-frame call fills the texts instead.
            OnGUIOpened();
            first = false;
        }
    }

    /// <summary>Called on the GUI closer. </summary>
    public void OnGUIClosed()
    {

    }

    /// <summary>Called when a button was clicked. </summary>
    /// <param name="par1">par1.</param>
    public void OnButtonClicked(int par1)
    {
     
    }

    /// <summary>
    /// <para>The ID of the gui.</para>
    /// <para>GetName.</para>
    /// </summary>
    /// <returns>The name of the gui.</returns>
    public string GetName()
    {
        // This must match the name passed to OpenGUI and the handler's initial openGUI value.
        return "home";
    }
}
