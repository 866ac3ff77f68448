/*
 * Wraps a Unity Slider with a value label, keyboard or controller stepping and a change callback.
 * Set writes the slider and notifies through OnValueChange, which invokes OnChange and then
 * redraws without notifying again. SetWithoutNotify only updates the value and the label. The
 * label is a percentage, or the value times maxValue, or the text from customValueFormatFunc when
 * one is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using NaughtyAttributes;

public partial class SliderUI : MonoBehaviour
{
    public Slider slider;

    [SerializeField] public bool showValue;
    [ShowIf("showValue")] [SerializeField] public bool showValueOutOfMaxFormat;
    [ShowIf("showValue")] [SerializeField] public bool showValueAsPercentage;
    
    [SerializeField] public CanvasGroup sliderValueCG;
    [SerializeField] public TextMeshProUGUI valueText;

    [SerializeField] public float sliderStepMultiplier;
    [SerializeField] public bool enforceStepsForMouse;

    public Action<float> OnChange;

    public float currentValue;
    public Func<float, string> customValueFormatFunc; //Usage: Replace the default formatting behavior in "Refresh" with this callback, requires "showValue" enabled 

    public void Refresh(bool notify)
    {   
        slider.value = (float)Math.Round(slider.value, 12);

        string s = "";
        if (customValueFormatFunc is not null)
        {
            s = customValueFormatFunc(slider.value);
        }
        else
        {
            // Example: 0.456 shows as "46%". With showValueOutOfMaxFormat and a maxValue of 10,
            // the same value shows as "5".
            s = $"{Math.Round(slider.value * 100f, 0)}%";  

            if (showValueOutOfMaxFormat) 
                s = $"{Math.Round(slider.value * slider.maxValue, 0)}";
        }

        valueText.text = s;

        // The text is written even when showValue is false; only its container is hidden.
        sliderValueCG.gameObject.SetActive(showValue);

        // OnValueChange calls Refresh(false) itself, so the false there stops the two methods from
        // calling each other again.
        if (notify) OnValueChange(slider.value);
    }

    public void Set(float value)
    {
        slider.value = value;
        Refresh(true);
    }

    public void SetWithoutNotify(float value)
    {
        slider.SetValueWithoutNotify(value);
        Refresh(false);
    }

    public void OnValueChange(float newValue)
    {
        OnChange?.Invoke(newValue);
        Refresh(false);
    }

    public void StepValue(int stepDirection)
    {
        // Ignored while this component or its object is inactive.
        if (!isActiveAndEnabled) return;

        if (SkipNavOnOtherValuesThanMinMaxDefault)
        {
            float mid = (slider.minValue + slider.maxValue) * 0.5f;
            // Example with min 0 and max 1: stepping up from 0.2 goes to 0.5, and from 0.5 or
            // above goes to 1. Stepping down from 0.8 goes to 0.5, and from 0.5 or below goes to
            // 0.
            slider.value = stepDirection > 0 ? (slider.value < mid ? mid : slider.maxValue) : (slider.value > mid ? mid : slider.minValue);
            Refresh(true);
            return;
        }

        var val = slider.value;
        // The step is doubled unless enforceStepsForMouse is set or the alt button is held.
        // Example: a multiplier of 0.05 moves 0.1 per step normally and 0.05 with alt held.
        val += stepDirection * sliderStepMultiplier * 
            (enforceStepsForMouse ? 1f : InputHandler.instance.GetAltButtonPressed() ? 1f : 2f);

        // The result is clamped to the 0 to 1 range.
        slider.value = Mathf.Min(1f, Mathf.Max(val, 0f));

        Refresh(true);
    }

    public void SetStepMultiplier(float stepMultiplier)
    {
        sliderStepMultiplier = stepMultiplier;
    }

    public void SetCustomValueFormatString(Func<float, string> customValueFormatFunc)
    {
        this.customValueFormatFunc = customValueFormatFunc;
    }
}
