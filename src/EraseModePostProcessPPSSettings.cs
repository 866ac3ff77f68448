/*
 * Post-processing stack settings for the EraseModePostProcess effect. The attribute binds it to
 * EraseModePostProcessPPSRenderer, runs it after the stack and allows it in the scene view. Each
 * field is a parameter a volume can override, and the float initializers set the defaults used
 * otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(EraseModePostProcessPPSRenderer), PostProcessEvent.AfterStack, "EraseModePostProcess", true)]
public sealed class EraseModePostProcessPPSSettings : PostProcessEffectSettings
{
    /// <summary>
    /// TextureParameter and ColorParameter fields start with their type defaults, since their
    /// initializers set no value.
    /// </summary>
    [Tooltip("Screen")] public TextureParameter _MainTex = new TextureParameter { };
    [Tooltip("Speed")] public FloatParameter _Speed = new FloatParameter { value = 0.497f };
    [Tooltip("Band Thickness")] public FloatParameter _BandThickness = new FloatParameter { value = 0.165f };
    [Tooltip("Band Distance")] public FloatParameter _BandDistance = new FloatParameter { value = 1.93f };
    [Tooltip("Distort Strength")] public FloatParameter _DistortStrength = new FloatParameter { value = 1.18f };
    [Tooltip("Noise")] public TextureParameter _Noise = new TextureParameter { };
    [Tooltip("Color")] public ColorParameter _Color = new ColorParameter { };
}
