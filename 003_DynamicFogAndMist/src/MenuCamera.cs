/*
 * Moves the menu camera with a slow vertical bob and a back-and-forth yaw sway, and keeps its
 * post-processing state in step with the settings.
 */
using UnityEngine;

public class MenuCamera : MonoBehaviour 
{
	private float tick;
	private float tick2;

	private bool right = true;

	private bool firstRight = true;

	private int lastQualitySetting = -1;

	public void Update()
	{
		tick += Time.deltaTime;

		this.transform.position = this.transform.position + new Vector3(0, Mathf.Sin(tick) * 0.0001f, 0);

		float degr = 5f;

		if (right)
		{
			tick2 += Time.deltaTime;
			// tick2 first rises only to 2.5, then swings between -5 and 5, so the sway starts
			// centred. The yaw added each frame is tick2 * 0.001 degrees.
			if (tick2 >= degr || (firstRight && tick2 >= degr / 2))
			{
				right = false;
				firstRight = false;
			}
		}
		else
		{
			tick2 -= Time.deltaTime;
			if (tick2 <= -degr)
			{
				right = true;
			}
		}

		this.transform.Rotate(0, tick2 * 0.001f, 0);

		if (lastQualitySetting != SettingsManager.TEMP_QUALITY)
		{
			this.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled = (SettingsManager.TEMP_QUALITY >= 3);
			lastQualitySetting = SettingsManager.TEMP_QUALITY;
		}

		// This runs after the quality check, so the toggle sets the final state.
		if (this.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled != SettingsManager.TOGGLE_POSTPROCESSING)
		{
			this.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().enabled = SettingsManager.TOGGLE_POSTPROCESSING;
		}
	}
}
