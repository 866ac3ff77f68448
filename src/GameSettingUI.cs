using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Mirror;
using NaughtyAttributes;

/// <summary>
/// One options row that wraps a toggle, slider or dropdown, writes changes to PlayerPrefs under
/// playerPrefsKey, then forwards them to subscribers.
/// </summary>
public class GameSettingUI : MonoBehaviour
{
    #region Variables

    [SerializeField]
    public CanvasGroup selectionCG;

    public enum SettingType
    {
        None,
        Toggle,
        Slider,
        Dropdown
    }

    public SettingType settingType = SettingType.None;

    /// <summary>
    /// These attributes show only the field that matches settingType in the inspector.
    /// </summary>
    [ShowIf("IsSlider")]
    public SliderUI slider;
    [ShowIf("IsToggle")]
    public ToggleUI toggle;
    [ShowIf("IsDropdown")]
    public DropdownUI dropdown;

    public TextMeshProUGUI label;
    public RectTransform xfm;
    public CanvasGroup canvasGroup;
    public Image grayOverlay;
    public CanvasGroup hintTextCG;

    public Action<SettingsOptions, bool> onToggleChangeCB;
    public Action<SettingsOptions, float> onSliderChangeCB;
    public Action<SettingsOptions, string> onDropdownChangeCB;
    public SettingsOptions setting;
    public string playerPrefsKey;

    #endregion

    #region Exposed Methods

    public bool IsSlider
    {
        get { return settingType == SettingType.Slider; }
    }

    public bool IsToggle
    {
        get { return settingType == SettingType.Toggle; }
    }

    public bool IsDropdown
    {
        get { return settingType == SettingType.Dropdown; }
    }

    /// <summary>
    /// Sets up the setting with the correct keys for setting and getting from PlayerPrefs, etc.
    /// </summary>
    public void Init(string prefsKey)
    {
        // Must run before any change handler, since every save uses this key.
        playerPrefsKey = prefsKey;
    }

    /// <summary>
    /// Registers a callback for when this setting is changed
    /// </summary>
    public void Register(SettingsOptions settingOption, Action<SettingsOptions, bool> onChangeCB)
    {
        // Each Register call adds another handler; calling twice saves and notifies twice per
        // change.
        setting = settingOption;
        onToggleChangeCB += onChangeCB;
        toggle.OnToggle += OnToggleChange;
    }

    public void Register(SettingsOptions settingOption, Action<SettingsOptions, float> onChangeCB)
    {
        setting = settingOption;
        onSliderChangeCB += onChangeCB;
        slider.OnChange += OnSliderChange;
    }

    public void Register(SettingsOptions settingOption, Action<SettingsOptions, string> onChangeCB)
    {
        setting = settingOption;
        onDropdownChangeCB += onChangeCB;

        dropdown.OnSelection += OnDropDownChange;
    }

    /// <summary>
    /// Changes the value based on the toggle, also calls the appropriate callback for whoever subscribed to this setting's existence
    /// </summary>
    public void OnToggleChange(bool newValue)
    {
        PlayerPrefsUtils.TrySetInt(playerPrefsKey, newValue ? 1 : 0);

        if (onToggleChangeCB != null)
            onToggleChangeCB(setting, newValue);
    }

    /// <summary>
    /// Changes the value based on the slider, also calls the appropriate callback for whoever subscribed to this setting's existence
    /// </summary>
    public void OnSliderChange(float newValue)
    {
        PlayerPrefsUtils.TrySetFloat(playerPrefsKey, newValue);

        if (onSliderChangeCB != null)
            onSliderChangeCB(setting, newValue);
    }

    public void OnDropDownChange(int index, string newValue)
    {
        // Dropdowns save the index but notify with the text, so reordering the entries changes
        // what a saved index means.
        PlayerPrefsUtils.TrySetInt(playerPrefsKey, index);

        if (onDropdownChangeCB != null)
            onDropdownChangeCB(setting, newValue);
    }

    /// <summary>
    /// Controls the gray overlay and whether this setting's component is allowed to be click on
    /// </summary>
    public void SetGreyedOut(bool isGreyedOut)
    {
        // Greying out closes an open dropdown and disables the component, but the overlay is the
        // only thing that blocks clicks on sliders and toggles.
        grayOverlay.enabled = isGreyedOut;

        if (isGreyedOut)
        {
            // if there is a mouse over this thing - force it to highlight...
            if (null != slider)
                slider.slider.Select();

            if (null != toggle)
                toggle.toggle.Select();

            if (null != dropdown && dropdown.ShowingOptions)
                dropdown.ToggleList(false);

            // just to make it response to hover/press/wiggle events..
            if (null != dropdown)
                dropdown.enabled = false;
        }
        else
        {
            if (null != dropdown)
                dropdown.enabled = true;
        }
    }

    /// <summary>
    /// Controls the visual state of whether this setting's component is highlighted
    /// </summary>
    public void SetSelected(bool isSelected)
    {
        selectionCG.alpha = isSelected ? 1f : 0f;
        hintTextCG.alpha = isSelected ? 1f : 0f;

        // update tooltips to show this button...
        if (settingType == SettingType.Toggle)
        {
            if (isSelected)
            {
                HintTooltip.AttachTooltip(toggle.onOptionTip, toggle.offOptionTip);
            }
            else
            {
                HintTooltip.RemoveTooltip(toggle.onOptionTip);
                HintTooltip.RemoveTooltip(toggle.offOptionTip);
            }
        }
        else if (settingType == SettingType.Slider)
        {
            if (isSelected)
            {
                HintTooltip.AttachTooltip(slider.decrementButton, slider.incrementButton);
            }
            else
            {
                HintTooltip.RemoveTooltip(slider.decrementButton);
                HintTooltip.RemoveTooltip(slider.incrementButton);
            }
        }
        else if (settingType == SettingType.Dropdown)
        {
            if (isSelected)
            {
                // Only the open button's tooltip is removed on deselect; the option prefab's
                // tooltip is left attached.
                HintTooltip.AttachTooltip(dropdown.openButton, dropdown.listOptionPrefab);
            }
            else
            {
                HintTooltip.RemoveTooltip(dropdown.openButton);
            }
        }

    }

    public void RefreshValueFromPlayerPrefs()
    {
        switch (settingType)
        {
            case SettingType.Dropdown:
                // The default 0 picks the first entry; a saved index outside the list ends with no
                // selection.
                dropdown.SelectedOption = PlayerPrefs.GetInt(playerPrefsKey, 0);
                break;
            case SettingType.Slider:
                slider.Set(PlayerPrefs.GetFloat(playerPrefsKey, 0f));
                break;
            case SettingType.Toggle:
                // Only a stored 1 counts as on; any other value is off.
                toggle.Set(PlayerPrefs.GetInt(playerPrefsKey, 0) == 1);
                break;
            default:
                break;
        }
    }

    public void RefreshText()
    {
        if (settingType == SettingType.Toggle)
        {
            toggle.Refresh();
        }
        else if (settingType == SettingType.Dropdown)
        {
            dropdown.RefreshText();
        }
        else if (settingType == SettingType.Slider)
        {
            slider.Refresh(false);
        }
    }

    /// <summary>
    /// Optimization so we only have one selected setting at a time
    /// </summary>
    public void Select()
    {
        // Searches the scene on each call and throws if no OptionsMenu is present.
        GameObject.FindObjectOfType<SettingsMenu>().SelectOption(this);
    }

    #endregion
}
