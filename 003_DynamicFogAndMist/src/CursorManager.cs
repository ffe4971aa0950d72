using UnityEngine;
using UnityEngine.SceneManagement;

public class CursorManager : MonoBehaviour
{
	private bool lastShowMouse;
	private int lastScreenSetting = -1;

	/// <summary>
	/// Runs every frame but only writes cursor state when visibility or the screen setting changed
	/// since the last frame.
	/// </summary>
	public void Update()
	{
		bool flag = true;
		string text = SceneManager.GetActiveScene().name.ToLower();
		// Outside the "map" scene the pointer is always shown; inside it, only while a GUI is
		// open.
		if (text == "map")
		{
			GUIManager gUIManager = GUIManager.Instance();
			flag = false;
			if (gUIManager != null && gUIManager.IsGUIOpen())
			{
				flag = true;
			}
		}
		int asInt = SettingsManager.theSettings["screen"].AsInt;
		if (lastShowMouse != flag || lastScreenSetting != asInt)
		{
			if (flag)
			{
				// Screen mode 2 frees the pointer entirely; any other mode keeps it confined to
				// the window.
				if (asInt == 2)
				{
					Cursor.lockState = CursorLockMode.None;
				}
				else
				{
					Cursor.lockState = CursorLockMode.Confined;
				}
			}
			else
			{
				Cursor.lockState = CursorLockMode.Locked;
			}
			Cursor.visible = flag;
			lastShowMouse = flag;
			lastScreenSetting = asInt;
		}
	}
}
