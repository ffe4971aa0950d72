/*
 * Each frame this decides whether the mouse cursor is shown and how it is locked. The cursor is
 * hidden and locked only in the scene named "map" (matched ignoring case) while no GUI is open.
 * Cursor state is written only when visibility or the "screen" setting has changed since the last
 * write.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CursorManager : MonoBehaviour
{
	private bool lastShowMouse;
	/// <summary>
	/// Starting at -1 forces the first Update to apply cursor state, even when showMouse matches
	/// the default false of lastShowMouse.
	/// </summary>
	private int lastScreenSetting = -1;

	public void Update()
	{
		bool showMouse = true;
		if (SceneManager.GetActiveScene().name.ToLower() == "map")
		{
			GUIManager guiManager = GUIManager.Instance();
			showMouse = false;
			if (guiManager != null && guiManager.IsGUIOpen())
			{
				showMouse = true;
			}
		}
		int screenSetting = SettingsManager.theSettings["screen"].AsInt;
		if (lastShowMouse != showMouse || lastScreenSetting != screenSetting)
		{
			if (showMouse)
			{
				// When the cursor is visible, a screen setting of 2 leaves it free and any other
				// value confines it to the window.
				if (screenSetting == 2)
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
			Cursor.visible = showMouse;
			lastShowMouse = showMouse;
			lastScreenSetting = screenSetting;
		}
	}
}
