using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Dimmable lamp whose brightness eases toward full or zero each frame instead of switching
/// instantly.
/// </summary>
public class HCD : Equipment
{
    public float volumeSmoother;
    public float volumeExpBoost;
    public float volumeMulBoost;
    public Light dynamicLight;  // Reference to the dynamic light component
    public float minIntensity;  // Minimum light intensity
    public float maxIntensity;  // Maximum light intensity
    public float minRange;       // Minimum light range
    public float maxRange;       // Maximum light range
    public bool _isOn;
    public float currentIntensity;

    /// <summary>
    /// Only a spawned clone counts as active, so a non-clone object never reports active even while
    /// switched on.
    /// </summary>
    public override bool isActive { get { return name.Contains("(Clone)") && _isOn; } }
    public bool isOn { get { return _isOn; } }

    public override void Start()
    {
        base.Start();
        currentIntensity = 0;

        // Initialize the light's properties based on the starting state
        if (dynamicLight != null)
        {
            dynamicLight.enabled = _isOn;
            Debug.Log("Current intensity: " + currentIntensity);
            // Intensity is reset to 0 in Start, so the light always begins at minIntensity and
            // minRange.
            dynamicLight.intensity = Mathf.Lerp(minIntensity, maxIntensity, currentIntensity);
            dynamicLight.range = Mathf.Lerp(minRange, maxRange, currentIntensity);
        }
    }

    public override void OnUpdate()
    {
        // Adjust the light properties based on the current intensity
        if (dynamicLight != null)
        {
            if (_isOn)
            {
                // Exponential easing: with volumeSmoother 2 at 60 fps, each frame closes about 3%
                // of the gap to 1, so it approaches but never exactly reaches it.
                currentIntensity = Mathf.Lerp(currentIntensity, 1, UnityEngine.Time.deltaTime * volumeSmoother);
            }
            else
            {
                currentIntensity = Mathf.Lerp(currentIntensity, 0, UnityEngine.Time.deltaTime * volumeSmoother);
            }
            // Lerp clamps its factor, so intensity and range stay within their min and max.
            dynamicLight.intensity = Mathf.Lerp(minIntensity, maxIntensity, currentIntensity);
            dynamicLight.range = Mathf.Lerp(minRange, maxRange, currentIntensity);
        }
    }


    public override void OnPress()
    {
        if (_isOn)
            TurnOff();
        else
            TurnOn();
    }

    // Call this function to turn on the light
    public void TurnOn()
    {
        // Skips when already on or when no light is assigned, so repeated calls have no effect.
        if (dynamicLight != null && !_isOn)
        {
            dynamicLight.enabled = true;
            _isOn = true;
        }
    }

    // Call this function to turn off the light
    public void TurnOff()
    {
        if (dynamicLight != null && _isOn)
        {
            dynamicLight.enabled = false;
            _isOn = false;
        }
    }
}
