/*
 * Binds one UI control to the key settingTag in SettingsManager.theSettings. The change callbacks
 * store a slider's value, a toggle's state or a dropdown's selected index. LoadSetting copies the
 * stored value back into the control whenever the options tabs refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingEvent : MonoBehaviour
{
    public string settingTag;

    #region callback
    public void OnSettingChanged(Slider par1)
    {
        SettingsManager.theSettings.Put(settingTag, par1.value);
    }

    public void OnSettingChanged(Toggle par1)
    {
        SettingsManager.theSettings.Put(settingTag, par1.isOn);
    }

    public void OnSettingChanged(Dropdown par1)
    {
        // The caption is updated by hand, and the index, not the option text, is what gets stored.
        string optionValue = par1.options[par1.value].text;
        par1.captionText.text = optionValue;

        SettingsManager.theSettings.Put(settingTag, par1.value);
    }
    #endregion

    public void LoadSetting()
    {
        if (GetComponent<Toggle>() != null)
        {
            // A missing key is seeded with the control's current value instead.
            if (SettingsManager.theSettings.ContainsKey(settingTag))
            {
                bool value = SettingsManager.theSettings[settingTag].AsBool;
                GetComponent<Toggle>().isOn = value;
            }
            else
            {
                SettingsManager.theSettings.Put(settingTag, GetComponent<Toggle>().isOn);
            }

        }

        if (GetComponent<Slider>() != null)
        {
            if (SettingsManager.theSettings.ContainsKey(settingTag))
            {
                float value = SettingsManager.theSettings[settingTag].AsFloat;
                GetComponent<Slider>().value = value;
            }
            else
            {
                SettingsManager.theSettings.Put(settingTag, GetComponent<Slider>().value);
            }
        }

        if (GetComponent<Dropdown>() != null)
        {
            Dropdown drop = GetComponent<Dropdown>();
            int value = SettingsManager.theSettings[settingTag].AsInt;

            if (settingTag == "display")
            {
                drop.options.Clear();
                Resolution[] resolutions = Screen.resolutions;
                // Options are listed from the last entry of Screen.resolutions to the first, so a
                // stored index of 0 means the last resolution Unity reports.
                for (int i = resolutions.Length - 1; i >= 0; i--)
                {
                    drop.options.Add(new Dropdown.OptionData(resolutions[i].width + "x" + resolutions[i].height, null));
                }
            }

            drop.value = value;
            drop.captionText.text = drop.options[value].text;
        }
    }
}
