/*
 * Writes the slider's value, as default float text, into this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderValueToText : MonoBehaviour
{
    #region Callback for slider

    public void OnSliderChanged(Slider par1)
    {
        Text text = GetComponent<Text>();
        text.text = string.Empty + par1.value;
    }

    #endregion
}
