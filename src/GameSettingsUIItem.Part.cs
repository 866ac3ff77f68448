/*
 * Part of GameSettingsUIItem that sets the slider without firing change events and writes the
 * player's choice into the menu's custom preset. It also tints a value label and its arrows alike
 * and formats values by unit.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class GameSettingsUIItem
{
    public void SelectOption(float value)
    {
        m_settingsSlider.SetWithoutNotify(value);
    }

    public void OnPlayerClick()
    {
        // Goes through SetValue, so picking the default removes the preset's override instead of
        // storing it.
        _menu.GetCustomModePreset().SetValue(SettingsItem, GetValue());
    }

    public static void SetSliderSwitchValueLabel(TextMeshProUGUI label, Color color, GameObject[] arrows)
    {
        label.color = color;

        // Each arrow must carry a Graphic component to be tinted.
        foreach (var arrow in arrows)
            arrow.GetComponent<Graphic>().color = color;
    }

    public static string FormatValue(float value, EGameModeSettingValueFormat format)
    {
        switch (format)
        {
            // Scales by 100 and rounds to a whole number, e.g. 0.256 shows "26%".
            case EGameModeSettingValueFormat.Percent: return $"{Math.Round(value * 100f, 0)}%";
            case EGameModeSettingValueFormat.Seconds: return $"{value}s";
            case EGameModeSettingValueFormat.Minutes: return $"{value} min";
            case EGameModeSettingValueFormat.kW:
            case EGameModeSettingValueFormat.MJ:
            // These units print the enum name after the value, e.g. 5 with kW gives "5 kW".
            case EGameModeSettingValueFormat.Nm: return $"{value} {format}";
            default: return value.ToString();
        }
    }
}
