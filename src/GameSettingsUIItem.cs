/*
 * Represents one settings row. It holds a GameModeItem and shows it either as a slider or as a
 * checkbox built from the same slider, paired with an override toggle that decides whether the
 * player's value or the preset/default value applies. SetItem stores the menu and item, configures
 * the slider from the item's limits and labels, and sets the localized label. SetIsInteractable,
 * SetIsSelected and SetIsOverrideOn each end in UpdateVisualState. That method recomputes toggle
 * interactivity, writes the preset or default value into the slider whenever the override is
 * inactive, picks tooltips and re-tints the listed graphics. GetDefaultValue reads the selected
 * preset on the Multiplayer, Endless and Offline tabs and otherwise falls back to the item's
 * DefaultValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

public partial class GameSettingsUIItem : MonoBehaviour
{
    public GameModeItem SettingsItem { get; set; }

    public bool IsSelected { get; set; }
    public bool HasFocus { get; set; }
    public bool IsInteractable { get; set; }
    public bool IsOverrideOn => m_overrideToggle.IsOn;
    public EGameModeSettingControlType ControlType => SettingsItem.ControlType;
    /// <summary>
    /// True only when all of these hold: the row is interactable, custom mode is on or the item is
    /// not MustBeCustomizable, the toggle is on, and the control type is not NONE. IsInteractable
    /// is checked first, so a non-interactable row with a null menu never dereferences _menu here.
    /// </summary>
    public bool IsOverrideActive =>
        IsInteractable && (_menu.IsInCustomMode || !SettingsItem.MustBeCustomizable) && IsOverrideOn && ControlType != EGameModeSettingControlType.NONE;
    /// <summary>
    /// Compares the preset-or-default value with the item's own DefaultValue, allowing a difference
    /// of up to 0.0001. A preset of 0.5 against a default of 0.4 gives true; 0.50001 against 0.5
    /// gives false.
    /// </summary>
    public bool IsDifferentFromPreset => Mathf.Abs(GetDefaultValue(out bool _) - SettingsItem.DefaultValue) > 0.0001f;

    [SerializeField] public MouseInteraction m_mouseInteraction;
    [SerializeField] public TextMeshProUGUI m_label;
    [SerializeField] public ToggleUI m_overrideToggle;
    [SerializeField] public GameObject m_showWhenSelected;
    [SerializeField] public GameObject[] m_sliderValueArrows;
    /// <summary>
    /// UpdateVisualState looks these entries up by their graphic's GameObject name. The names must
    /// therefore be unique and must include "Text" and the label's name.
    /// </summary>
    [SerializeField] public GameSettingsUIItem.GraphicToTint[] m_graphicsToTint;

    [Header("Settings Slider")]
    [SerializeField] public CanvasGroup m_canvasGroupWhenInactive;
    [SerializeField] public float m_alphaWhenInactive;
    [SerializeField] public SliderUI m_settingsSlider;
    [SerializeField] public RectTransform m_settingsSliderDefaultValue;

    [Header("DEBUG")]
    [SerializeField] public GameObject m_showWhenNotImplemented;

    public event Action<GameSettingsUIItem> OnSelected;
    public event Action<GameSettingsUIItem> OnDeselected;
    public event Action<GameSettingsUIItem> OnOverridden;

    public NewGameUI _menu;

    public void SetItem(NewGameUI menu, GameModeItem item)
    {
        _menu = menu;
        SettingsItem = item;

        // The slider gets its formatter and ranges before the label is localized.
        // UpdateVisualState is not run here, so callers must apply the visual state afterwards.
        SetupUISlider(SettingsItem);
        RefreshLocalization();
    }

    public void SetIsInteractable(bool isInteractable)
    {
        IsInteractable = isInteractable;
        UpdateVisualState();
    }

    public void SetIsSelected(bool isSelected)
    {
        // The events fire only on an actual change, but the MouseInteraction Select call below
        // repeats on every SetIsSelected(true).
        if (IsSelected != isSelected)
        {
            if (isSelected)
                OnSelected?.Invoke(this);
            else
                OnDeselected?.Invoke(this);
        }

        // IsSelected is assigned after the events fire, so handlers still see the previous value.
        IsSelected = isSelected;

        UpdateVisualState();

        if (isSelected)
        {
            GetComponent<MouseInteraction>().Select();
        }
    }

    public void SetIsOverrideOn(bool isOn)
    {
        m_overrideToggle.Set(isOn);
        // UpdateVisualState reads the new toggle state through IsOverrideOn. If the override is
        // inactive, it resets the slider to the preset or default value.
        UpdateVisualState();
    }

    public float GetValue()
    {
        // Value formats other than Number and Percent are returned without rounding.
        float value = m_settingsSlider.slider.value;

        // Rounds to one decimal, for example 2.46 becomes 2.5; Percent rounds to three
        // decimals.
        if (SettingsItem.ValueFormat == EGameModeSettingValueFormat.Number)
        {
            value *= 10f;
            value = Mathf.Round(value);
            value /= 10f;
        }
        else if (SettingsItem.ValueFormat == EGameModeSettingValueFormat.Percent)
        {
            value *= 1000f;
            value = Mathf.Round(value);
            value /= 1000f;
        }

        return value;
    }

    public void ResetToDefault()
    {
        // For a checkbox, UpdateVisualState then turns this value into 1 or 0 whenever the
        // override is inactive.
        m_settingsSlider.Set(GetDefaultValue(out bool r));
        UpdateVisualState();
    }

    public void TryToggleOverrideByPlayer()
    {
        // Non-interactable rows ignore this, so rows locked by SetItemOnTop keep their override
        // state.
        if (IsInteractable)
        {
            SetIsOverrideOn(!IsOverrideOn);
        }
    }

    public void ControllerNavigationHorizontal(int direction)
    {
        // Only sliders step with horizontal input; checkboxes and other control types ignore it.
        if (ControlType == EGameModeSettingControlType.Slider)
        {
            m_settingsSlider.StepValue(direction);
        }
    }

    public float GetDefaultValue(out bool isInPreset)
    {
        // isInPreset reports whether the value came from the selected preset, which callers use to
        // choose the tooltip.
        isInPreset = false;

        // A null menu, as on stat rows, or a negative tab index means there is no preset to read,
        // so the item's DefaultValue is returned.
        if (_menu == null || _menu.GetSelectedTabIndex() < 0)
            return SettingsItem.DefaultValue;

        var board = _menu.SelectedPreset;

        // The three preset tabs share the same lookup. Any other tab, or a key missing from the
        // preset, falls through to the item's DefaultValue.
        switch (_menu.m_gameSettingsTabs[_menu.GetSelectedTabIndex()])
        {
            case GameSettingsTab.Multiplayer:
                if (board.TryGetValue(SettingsItem.Setting, out float val))
                {
                    isInPreset = true;
                    return val;
                }
                break;
            case GameSettingsTab.Endless:
                if (board.TryGetValue(SettingsItem.Setting, out float val2))
                {
                    isInPreset = true;
                    return val2;
                }
                break;
            case GameSettingsTab.Offline:
                if (board.TryGetValue(SettingsItem.Setting, out float val3))
                {
                    isInPreset = true;
                    return val3;
                }
                break;
        }

        return SettingsItem.DefaultValue;
    }

    public void RefreshLocalization()
    {
        m_label.text = SettingsItem.DisplayName.ToLocalized();
    }

    public void OnOverrideToggleChanged(bool a)
    {
        UpdateVisualState();

        OnOverridden?.Invoke(this);
    }

    public void UpdateVisualState()
    {
        // The toggle accepts clicks only when the row is interactable and either custom mode is on
        // or the item does not require it. Its disabled colour, however, follows IsInteractable
        // alone.
        bool allowInteraction =
            IsInteractable && (_menu.IsInCustomMode || !SettingsItem.MustBeCustomizable);

        // just show a completely gray checkbox if the controls are inactive
        m_overrideToggle.m_uiComponents.ColorIsDisabled = !IsInteractable;
        m_overrideToggle.toggle.interactable = allowInteraction;

        switch (SettingsItem.ControlType)
        {
            case EGameModeSettingControlType.Checkbox:
                if (!IsOverrideActive)
                {
                    // The first call only captures isInPreset, and the second supplies the value.
                    // b is true for any non-zero preset or default value.
                    GetDefaultValue(out bool isInPreset);
                    bool b = GetDefaultValue(out bool isInPreset2) != 0.0f;

                    // While the override is inactive, the checkbox is forced to show the preset or
                    // default value as 1 or 0.
                    m_settingsSlider.Set(b ? 1 : 0);

                    // The preset flag is dropped when the preset's on/off state disagrees with the
                    // item's default, where a DefaultValue above 0.5 counts as on. For example, a
                    // preset of 1 with a default of 0 ends with the KeepDefaultValue tooltip.
                    if (isInPreset && b != (SettingsItem.DefaultValue > 0.5f))
                        isInPreset = false;

                    m_overrideToggle.GetComponent<MouseInteraction>().SetTooltipText(isInPreset ? MenuPreferences.Tooltip_UseSetupScreenSettings : MenuPreferences.Tooltip_KeepDefaultValue);
                }
                else
                {
                    // With an active override, a selected row gets the keep-custom tooltip and an
                    // unselected row gets the tooltip for the menu's current custom mode.
                    m_overrideToggle.GetComponent<MouseInteraction>().SetTooltipText(
                        IsSelected ? MenuPreferences.Tooltip_KeepCustomGameSettings : MenuPreferences.GetTooltip_CustomGameSettings(_menu.IsInCustomMode));
                }

                if (IsInteractable)
                {
                    // The slider's interactivity and its tint both follow IsOverrideActive: child
                    // images are white while the slider is editable and grey while it is locked.
                    m_settingsSlider.slider.interactable = IsOverrideActive;
                    Image[] componentsInChildren = m_settingsSlider.GetComponentsInChildren<Image>();

                    Color color = m_settingsSlider.slider.interactable ? new Color(1f, 1f, 1f, 1f) : Color.grey;

                    for (int i = 0; i < componentsInChildren.Length; i++)
                    {
                        componentsInChildren[i].color = color;
                    }

                    // The value label uses a fixed RGBA colour while the override is inactive and
                    // the normal text colour while it is active; the value arrows are passed along
                    // with it.
                    GameSettingsUIItem.SetSliderSwitchValueLabel(m_settingsSlider.valueText, !IsOverrideActive ?
                        new Color(245f / 255f, 174f / 255f, 65f / 255f, 200f / 255f) :
                        ColorLib.TextColor,
                        m_sliderValueArrows);

                    if (m_settingsSlider._switchOff != null)
                    {
                        m_settingsSlider._switchOff.color = m_settingsSlider.slider.interactable ? ColorLib.TextColor : ColorLib.LightBlueWhenDisabled;
                    }
                }

                // This is assigned again outside the IsInteractable block, so a non-interactable
                // row also ends with its slider locked.
                m_settingsSlider.slider.interactable = IsInteractable && IsOverrideActive;
                break;

            case EGameModeSettingControlType.Slider:
                // With an active override, the slider keeps the player's value.
                if (IsOverrideActive)
                {
                    m_overrideToggle.GetComponent<MouseInteraction>().SetTooltipText(
                        IsSelected ? MenuPreferences.Tooltip_KeepCustomGameSettings : MenuPreferences.GetTooltip_CustomGameSettings(_menu.IsInCustomMode));
                }
                else
                {
                    // Without an active override, the slider is reset to the preset or default
                    // value on every visual refresh, so edits made while it is locked do not
                    // persist.
                    float defaultValue2 = GetDefaultValue(out bool isInPreset2);
                    m_settingsSlider.Set(defaultValue2);

                    // The preset flag is kept only when the preset value matches the item's
                    // DefaultValue within IsDifferentFromPreset's tolerance. Otherwise the tooltip
                    // says the default is kept.
                    if (isInPreset2 && IsDifferentFromPreset)
                        isInPreset2 = false;

                    m_overrideToggle.GetComponent<MouseInteraction>().SetTooltipText(isInPreset2 ? MenuPreferences.Tooltip_UseSetupScreenSettings : MenuPreferences.Tooltip_KeepDefaultValue);
                }

                if (IsInteractable)
                {
                    m_settingsSlider.slider.interactable = IsOverrideActive;
                    Image[] componentsInChildren2 = m_settingsSlider.GetComponentsInChildren<Image>();

                    // Unlike the checkbox branch, a locked slider uses
                    // ColorLib.LightBlueWhenDisabled for both its images and its value label.
                    Color val2 = m_settingsSlider.slider.interactable ?
                        Color.white : ColorLib.LightBlueWhenDisabled;

                    for (int j = 0; j < componentsInChildren2.Length; j++)
                    {
                        componentsInChildren2[j].color = val2;
                    }

                    SetSliderSwitchValueLabel(m_settingsSlider.valueText, IsOverrideActive ?
                        ColorLib.TextColor :
                        ColorLib.LightBlueWhenDisabled, m_sliderValueArrows);

                    if (m_settingsSlider._switchOff != null)
                    {
                        m_settingsSlider._switchOff.color = m_settingsSlider.slider.interactable ? ColorLib.TextColor : ColorLib.LightBlueWhenDisabled;
                    }
                }

                m_settingsSlider.slider.interactable = IsInteractable && IsOverrideActive;
                break;
        }

        // Label colour precedence: selected rows use the highlight colour, non-interactable
        // sliders use the disabled colour, and everything else uses the normal text colour.
        Color defaultTextColor = ColorLib.TextColor;

        if (IsSelected)
        {
            defaultTextColor = ColorLib.COLOR_OPENLORE_HIGHLIGHTED;
        }
        else if (!IsInteractable && SettingsItem.ControlType == EGameModeSettingControlType.Slider)
        {
            defaultTextColor = ColorLib.LightBlueWhenDisabled;
        }

        // The dictionary is rebuilt from m_graphicsToTint on every call. Add throws if two
        // graphics share a GameObject name.
        Dictionary<string, GameSettingsUIItem.GraphicToTint> dictionary = new Dictionary<string, GameSettingsUIItem.GraphicToTint>();

        for (int k = 0; k < m_graphicsToTint.Length; k++)
        {
            GameSettingsUIItem.GraphicToTint value = m_graphicsToTint[k];
            dictionary.Add(value.GraphicsToTint.name, value);
        }

        // GraphicToTint is a class, so changing the entries fetched here also changes the array
        // elements the loop below reads. The indexer throws if no graphic is named "Text" or
        // matches the label's name.
        GameSettingsUIItem.GraphicToTint graphicToTint = dictionary["Text"];

        graphicToTint.Normal = defaultTextColor;
        graphicToTint.Overridden = ColorLib.LightBlueWhenDisabled;
        graphicToTint.Highlighted = ColorLib.COLOR_OPENLORE_HIGHLIGHTED;

        GameSettingsUIItem.GraphicToTint graphicToTint2 = dictionary[m_label.gameObject.name];

        graphicToTint2.Normal = defaultTextColor;
        graphicToTint2.Overridden = ColorLib.LightBlueWhenDisabled;
        graphicToTint2.Highlighted = ColorLib.COLOR_OPENLORE_HIGHLIGHTED;

        foreach (var a in m_graphicsToTint)
        {
            a.GraphicsToTint.color = IsSelected ?
                a.Highlighted :
                (IsOverrideActive && !IsInteractable ? a.Overridden : a.Normal);
        }

        if (m_showWhenNotImplemented != null)
        {
            m_showWhenNotImplemented.SetActive(!SettingsItem.isImplemented);
        }

        // When both arrow graphics exist, they are recoloured after the loop: the highlight colour
        // when the row is selected, the plain text colour otherwise. This replaces the colour the
        // loop gave them.
        if (dictionary.TryGetValue("Arrow01", out var value2) && dictionary.TryGetValue("Arrow02", out var value3))
        {
            value2.Overridden = value2.Normal;
            value2.GraphicsToTint.color = (IsSelected ? value2.Highlighted :
                ColorLib.TextColor);

            value3.Overridden = value3.Normal;
            value3.GraphicsToTint.color = (IsSelected ? value3.Highlighted :
                ColorLib.TextColor);
        }
    }

    public void OnPlayerMouseEnter()
    {
        // Passes the item's display name and lock code to the shared progression tooltip when the
        // pointer enters the row.
        ProgressionLockManager.MouseToolTip.Dissable_ToolTip(SettingsItem.DisplayName, SettingsItem.ProgressionLockedByCode);
    }

    public void OnPlayerMouseExit()
    {
        // The inner assignment disables the tooltip's child Canvas, and the result of that
        // assignment, false, is what EnableGameObject receives.
        ProgressionLockManager.MouseToolTip.EnableGameObject(ProgressionLockManager.MouseToolTip.gameObject.GetComponentInChildren<Canvas>().enabled = false);
    }

    public string FormatSliderValue(float value)
    {
        // Rounds the same way GetValue does before formatting, so the displayed text matches the
        // value GetValue returns.
        switch (SettingsItem.ValueFormat)
        {
            case EGameModeSettingValueFormat.Number:
                {
                    float value2 = value * 10f;
                    value = Mathf.Round(value2);
                    value /= 10f;
                    break;
                }
            case EGameModeSettingValueFormat.Percent:
                {
                    float value2 = value * 1000f;
                    value = Mathf.Round(value2);
                    value /= 1000f;
                    break;
                }
            default:
                break;
        }

        // An empty template yields just the formatted value. Otherwise every "{0}" in the template
        // is replaced, and a template without "{0}" is shown unchanged, which is how stat rows
        // display fixed text.
        return (string.IsNullOrEmpty(SettingsItem.SliderDisplayValueOverride) ? "{0}" : SettingsItem.SliderDisplayValueOverride).Replace("{0}", FormatValue(value, SettingsItem.ValueFormat));
    }

    public void SetupUISlider(GameModeItem item)
    {
        m_settingsSlider.SetCustomValueFormatString(FormatSliderValue);

        switch (ControlType)
        {
            case EGameModeSettingControlType.Slider:
            case EGameModeSettingControlType.Checkbox:

                m_settingsSlider.slider.minValue = item.MinValue;
                m_settingsSlider.slider.maxValue = item.MaxValue;
                // Any value type other than Float snaps the slider to whole numbers.
                m_settingsSlider.slider.wholeNumbers = item.ValueType != EGameModeSettingValueType.Float;
                // The display bounds fall back to the real MinValue and MaxValue when no override
                // is given.
                m_settingsSlider.MinSliderDisplayValue = item.SliderMinDisplay.GetValueOrDefault(item.MinValue);
                m_settingsSlider.MaxSliderDisplayValue = item.SliderMaxDisplay.GetValueOrDefault(item.MaxValue);
                m_settingsSlider.SliderTickLabel.enabled = item.SliderShowTickLabel.GetValueOrDefault();
                m_settingsSlider.SkipNavOnOtherValuesThanMinMaxDefault = item.SkipLeftRightNavAmongOtherValuesThanMinMinMidMaxDefault.GetValueOrDefault();

                if (ControlType == EGameModeSettingControlType.Slider)
                {
                    // Index 0 of SliderShowValueText toggles the value text and index 1 toggles
                    // the arrows. The array therefore needs at least two entries whenever the
                    // arrows are read, which checkbox rows always do.
                    m_settingsSlider.valueText.enabled = item.SliderShowValueText[0];

                    if (item.SliderShowValueText[0])
                    {
                        foreach (var value in m_sliderValueArrows)
                        {
                            value.SetActive(item.SliderShowValueText[1]);
                        }
                    }

                    // Places the default-value marker at x = width × (min/max − 0.5). For example,
                    // width 400 with min 0 and max 10 gives −200, and min 5 with max 10 gives 0.
                    m_settingsSliderDefaultValue.localPosition = new Vector3(m_settingsSlider.slider.GetComponent<RectTransform>().sizeDelta.x * (m_settingsSlider.slider.minValue / m_settingsSlider.slider.maxValue - 0.5f), 0f, 0f);
                }
                else if (ControlType == EGameModeSettingControlType.Checkbox)
                {
                    m_settingsSlider.valueText.enabled = true;
                    m_settingsSlider.valueText.transform.parent.gameObject.SetActive(true);
                    m_settingsSliderDefaultValue.gameObject.SetActive(false);
                    // This offset is added rather than assigned, so every SetupUISlider call on
                    // the same row moves the value text another 2.5 units to the right.
                    m_settingsSlider.valueText.GetComponentInParent<RectTransform>().anchoredPosition += new Vector2(2.5f, 0);
                    m_settingsSlider.valueText.rectTransform.anchoredPosition = new Vector2(472, 0);

                    foreach (var value2 in m_sliderValueArrows)
                    {
                        value2.SetActive(item.SliderShowValueText[1]);
                    }

                    m_settingsSlider._switchOff.enabled = true;
                }

                m_settingsSlider.MinSlider_Label = item.SliderLabel_Min;
                m_settingsSlider.MaxSlider_Label = item.SliderLabel_Max;
                m_settingsSlider.NeutralSlider_Label = item.SliderLabel_Neutral;

                // LabelInit runs after the min, max and neutral labels are assigned.
                m_settingsSlider.LabelInit();

                break;
        }
    }

    /// <summary>
    /// Colours are set per graphic in the Inspector, but Normal, Overridden and Highlighted are
    /// overwritten at runtime for the "Text" and label entries.
    /// </summary>
    [Serializable]
    public class GraphicToTint
    {
        public Graphic GraphicsToTint;
        public Color Normal;
        public Color Overridden;
        public Color Highlighted;
    }
}
