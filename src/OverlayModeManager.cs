/*
 * Holds overlay settings and animates the public overlayModeIntensity between 0 and 1 along an
 * animation curve. Activate and Deactivate are coroutines; each writes the intensity every frame
 * and then sets it exactly to its end value once its duration has passed. The constant groups name
 * index slots for backgrounds, machine status and icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using Object = UnityEngine.Object;

public class OverlayModeManager : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] float range;
    [SerializeField] float hardness;
    [SerializeField] float perimeterEmission;

    [Header("Animation")]
    [SerializeField] float overlayModeActivationDuration;
    [SerializeField] float overlayModeDeactivationDuration;
    [SerializeField, Space(10)] AnimationCurve overlayModeActivationCurve;

    public const int workingBgIndex = 0;
    public const int filterBgIndex = 1;
    public const int pauseBgIndex = 2;
    public const int errorBgIndex = 3;

    public const int workingMachineStatusIndex = 0;
    public const int errorMachineStatusIndex = 1;
    public const int pauseMachineStatusIndex = 2;

    public const int pauseIconIndex = 0;
    public const int needFuelIcon = 1;
    public const int needPowerIcon = 2;
    public const int noRecipeIcon = 3;
    public const int damagedIcon = 4;
    public const int needCrankingIcon = 5;
    public const int needAccumEnergyIcon = 6;

    public bool overlayModeActive;

    public float overlayModeIntensity;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
    }


    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator Activate()
    {
        var timer = 0f;
        // A duration of 0 or less skips the loop and sets the end value at once, so no division by
        // zero happens.
        while (timer < overlayModeActivationDuration)
        {
            // With a 0.5 second duration, a timer of 0.25 samples the curve at 0.5.
            overlayModeIntensity = overlayModeActivationCurve.Evaluate(timer / overlayModeActivationDuration);

            yield return null;
            timer += Time.deltaTime;
        }

        // The last sample can fall short of the curve's end, so the final value is set exactly.
        overlayModeIntensity = 1;
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator Deactivate()
    {
        var timer = 0f;
        while (timer < overlayModeDeactivationDuration)
        {
            // Plays the activation curve backward, with the sample point running from 1 toward 0,
            // so no second curve is needed.
            overlayModeIntensity = overlayModeActivationCurve.Evaluate(1 - timer / overlayModeDeactivationDuration);

            yield return null;
            timer += Time.deltaTime;
        }

        overlayModeIntensity = 0;
    }
}
