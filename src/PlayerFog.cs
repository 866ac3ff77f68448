/*
 * Pushes fog and ambient-light values to shaders. Each frame, Update applies a changed dark-mode
 * setting, then rebuilds the list of FogOverrideBox volumes with their weights for this object's
 * position, then reapplies everything. ApplySettings writes noise, emission and terrain-fog values
 * into a fresh MaterialPropertyBlock given to four fog particle renderers. Ambient and depth-fog
 * values go out as shader globals. FogOverrideBox calls ForceUpdateSettings when a box is enabled
 * or disabled, which runs the same apply path outside the per-frame loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Logging = Logs.Logging;
using ASSERT = Logs.ASSERT;
using Joins;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using Settings;


public class PlayerFog : MonoBehaviour
{
    public ParticleSystem nearGroundFogSpawnerPS;
    public ParticleSystem nearGroundFogPS;
    public ParticleSystem farGroundFogSpawnerPS;
    public ParticleSystem farGroundFogPS;
    public ParticleSystem nearCloudFogPS;
    public ParticleSystem farCloudFogPS;
    /// <summary>
    /// The Range attribute only limits edits in the inspector; code may assign any value.
    /// </summary>
    [Header("Global Depth Fog Settings")]
    [Range(0f, 0.2f)]
    public float noiseScale = 0.05f;

    [Tooltip("Use Values between 1 and 5")]
    public Vector4 noiseScales = new Vector4(3f, 4f, 4f, 5f);

    [Space(10f)]
    public Vector3 noise1Speed = new Vector3(3f, 0f, 3f);

    public Vector3 noise2Speed = new Vector3(1.5f, 0f, 0f);

    public Vector3 noise3Speed = new Vector3(0f, 0f, -1.5f);

    /// <summary>
    /// The field is declared as Vector3 but built from a three-argument Vector4, so the implicit
    /// conversion keeps x, y and z and drops the zero w.
    /// </summary>
    public Vector3 noise4Speed = new Vector4(-2f, 0f, 2f);

    /// <summary>
    /// Paired component-wise with noiseDistanceEnds, so each end lies 1000 or 2000 beyond its
    /// start, from 3000 to 4000 up to 8000 to 10000.
    /// </summary>
    [Space(10f)]
    public Vector4 noiseDistanceStarts = new Vector4(3000f, 4750f, 5500f, 8000f);

    public Vector4 noiseDistanceEnds = new Vector4(4000f, 5750f, 6500f, 10000f);

    public Vector4 noiseParallax = new Vector4(0.25f, 0.2f, 0.1f, 0.05f);

    [Header("")]
    [Tooltip("Will be used whenever the player selected Dark Mode in the game settings")]
    public FogProfile darkModeFogProfile;
    [Tooltip("Will get turned on when in dark mode.\nYou can change the blending weight in editor - it won't get set in code.")]
    public PostProcessVolume darkModePostProcessVolume;

    public ParticleSystem.MinMaxCurve nearGroundFogEmission = 5f;

    public ParticleSystem.MinMaxGradient nearGroundFogColors = Color.white;

    public ParticleSystem.MinMaxCurve farGroundFogEmission = 5f;

    public ParticleSystem.MinMaxGradient farGroundFogColors = Color.white;

    public ParticleSystem.MinMaxCurve nearCloudFogEmission = 5f;

    public ParticleSystem.MinMaxGradient nearCloudFogColors = Color.white;

    public ParticleSystem.MinMaxCurve farCloudFogEmission = 5f;

    public ParticleSystem.MinMaxGradient farCloudFogColors = Color.white;

    public Color terrainFogPeakColor = Color.white;

    public Color terrainFogValleyColor = Color.white;

    public float terrainFogOpacity = 1f;

    public Color depthFogLayer1Color = Color.white;

    public Color depthFogLayer2Color = Color.white;

    public Color depthFogLayer3Color = Color.white;

    public Color depthFogLayer4Color = Color.white;

    public Color depthFogFinalColor = Color.white;

    /// <summary>
    /// Both distances default to 2000. They reach the shader globals unchanged, so any ordering
    /// between them is left to the shader.
    /// </summary>
    public float depthFogStartDistance = 2000f;

    public float depthFogEndDistance = 2000f;

    public float depthFogDistanceFalloff = 0.25f;

    /// <summary>
    /// Holds the dark mode last applied, so Update calls SetDarkMode only when the cached setting
    /// differs from it.
    /// </summary>
    public bool _isInDarkMode;

    /// <summary>
    /// Rebuilt from scratch every Update in the order FindObjectsOfType returns. _fogBoxWeights
    /// holds the matching Evaluate result at the same index.
    /// </summary>
    public List<FogOverrideBox> _fogBoxes;
    public List<float> _fogBoxWeights;
    /// <summary>
    /// A list rather than a set, so the same profile can be added more than once, and each Add
    /// needs its own Remove.
    /// </summary>
    public List<FogProfile> _overrideMainFogProfile;

    /// <summary>
    /// ColorUsage(false, true) hides alpha and allows HDR, so components may exceed 1.
    /// </summary>
    [ColorUsage(false, true)]
    public Color ambientFloor;

    [ColorUsage(false, true)]
    public Color ambientWall;

    [ColorUsage(false, true)]
    public Color ambientCeiling;


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // If the cached value cannot be read, dark mode stays as it is. Only a change triggers
        // SetDarkMode, so the post-process volume is not toggled every frame.
        if (ModSettingHelpers.TryGetCachedBoolValue<DarkModeToggleSetting>(out bool wantsDarkMode) && wantsDarkMode != _isInDarkMode)
        {
            SetDarkMode(wantsDarkMode);
        }

        // This is a scene-wide search each frame, so boxes added or removed are picked up on the
        // next Update.
        _fogBoxes = new List<FogOverrideBox>(FindObjectsOfType<FogOverrideBox>());
        // Weights are sampled at this component's own position.
        _fogBoxWeights = _fogBoxes.ConvertAll(box => box.Evaluate(transform.position));

        this.ApplySettings();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateSettings(FogProfile mainProfile)
    {
        ApplySettings();
        ApplySettingsNoProfile();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForceUpdateSettings(FogProfile mainProfile)
    {
        ApplySettings();
        ApplySettingsNoProfile();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplySettings()
    {

        // A new block is built on each call, so nothing from earlier calls carries over into it.
        MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
        materialPropertyBlock.SetVector(Fields.noise1SpeedId, noise1Speed);
        materialPropertyBlock.SetVector(Fields.noise2SpeedId, noise2Speed);
        materialPropertyBlock.SetVector(Fields.noise3SpeedId, noise3Speed);
        materialPropertyBlock.SetVector(Fields.noise4SpeedId, noise4Speed);
        materialPropertyBlock.SetFloat("_NoiseScale", this.noiseScale);
        materialPropertyBlock.SetVector("_NoiseScales", this.noiseScales);



        materialPropertyBlock.SetVector(Fields.noiseDistanceStartsId, noiseDistanceStarts);
        materialPropertyBlock.SetVector(Fields.noiseDistanceEndsId, noiseDistanceEnds);
        materialPropertyBlock.SetVector(Fields.noiseParallaxId, noiseParallax);
        // These values are shader globals that reach every material. The noise, emission and
        // terrain values only reach the four particle renderers through the block.
        Shader.SetGlobalColor(Fields.ambientFloorId, ambientFloor);
        Shader.SetGlobalColor(Fields.ambientWallId, ambientWall);
        Shader.SetGlobalColor(Fields.ambientCeilingId, ambientCeiling);
        // SetVectorHDR receives the emission and colour property IDs along with the curve and
        // gradient, and writes into the same block.
        ModApi.Graphics.GraphicApiUtility.SetVectorHDR(materialPropertyBlock, Fields.nearGroundFogEmissionId, Fields.nearGroundFogColorsId, nearGroundFogEmission, nearGroundFogColors);
        ModApi.Graphics.GraphicApiUtility.SetVectorHDR(materialPropertyBlock, Fields.farGroundFogEmissionId, Fields.farGroundFogColorsId, farGroundFogEmission, farGroundFogColors);
        ModApi.Graphics.GraphicApiUtility.SetVectorHDR(materialPropertyBlock, Fields.nearCloudFogEmissionId, Fields.nearCloudFogColorsId, nearCloudFogEmission, nearCloudFogColors);
        ModApi.Graphics.GraphicApiUtility.SetVectorHDR(materialPropertyBlock, Fields.farCloudFogEmissionId, Fields.farCloudFogColorsId, farCloudFogEmission, farCloudFogColors);
        materialPropertyBlock.SetColor("_TerrainFogTop", terrainFogPeakColor);
        materialPropertyBlock.SetColor("_TerrainFogBottom", terrainFogValleyColor);
        materialPropertyBlock.SetFloat(Fields.terrainFogOpacityId, terrainFogOpacity);
        Shader.SetGlobalVector(Fields.depthFogLayer1ColorId, depthFogLayer1Color);
        Shader.SetGlobalVector(Fields.depthFogLayer2ColorId, depthFogLayer2Color);
        Shader.SetGlobalVector(Fields.depthFogLayer3ColorId, depthFogLayer3Color);
        Shader.SetGlobalVector(Fields.depthFogLayer4ColorId, depthFogLayer4Color);
        Shader.SetGlobalVector(Fields.depthFogFinalColorId, depthFogFinalColor);
        Shader.SetGlobalFloat(Fields.depthFogStartDistanceId, depthFogStartDistance);
        Shader.SetGlobalFloat(Fields.depthFogEndDistanceId, depthFogEndDistance);
        Shader.SetGlobalFloat(Fields.depthFogDistanceFalloffId, depthFogDistanceFalloff);
        ParticleSystemRenderer component = nearGroundFogPS.GetComponent<ParticleSystemRenderer>();
        ParticleSystemRenderer component2 = farGroundFogPS.GetComponent<ParticleSystemRenderer>();
        ParticleSystemRenderer component3 = farCloudFogPS.GetComponent<ParticleSystemRenderer>();
        ParticleSystemRenderer component4 = nearCloudFogPS.GetComponent<ParticleSystemRenderer>();
        // The same block is assigned to all four fog renderers; the two spawner systems never
        // receive it.
        component.SetPropertyBlock(materialPropertyBlock);
        component2.SetPropertyBlock(materialPropertyBlock);
        component3.SetPropertyBlock(materialPropertyBlock);
        component4.SetPropertyBlock(materialPropertyBlock);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplySettingsNoProfile()
    {
        MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
        materialPropertyBlock.SetVector(Fields.noise1SpeedId, noise1Speed);
        materialPropertyBlock.SetVector(Fields.noise2SpeedId, noise2Speed);
        materialPropertyBlock.SetVector(Fields.noise3SpeedId, noise3Speed);
        materialPropertyBlock.SetVector(Fields.noise4SpeedId, noise4Speed);
        materialPropertyBlock.SetFloat("_NoiseScale", this.noiseScale);
        materialPropertyBlock.SetVector("_NoiseScales", this.noiseScales);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OverrideMainProfile(FogProfile profile)
    {
        _overrideMainFogProfile.Add(profile);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveMainProfileOverride(FogProfile profile)
    {
        // List.Remove takes out only the first matching entry, and does nothing if the profile is
        // absent.
        _overrideMainFogProfile.Remove(profile);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetDarkMode(bool isDarkMode)
    {
        // The flag is stored before the null check, so Update stops retrying even when no volume
        // is assigned.
        _isInDarkMode = isDarkMode;

        if (darkModePostProcessVolume != null)
        {
            darkModePostProcessVolume.gameObject.SetActive(isDarkMode);
        }
    }
}
