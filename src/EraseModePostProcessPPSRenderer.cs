/*
 * Post-processing effect renderer paired with EraseModePostProcessPPSSettings.
 */
using UnityEngine.Rendering.PostProcessing;

public sealed class EraseModePostProcessPPSRenderer : PostProcessEffectRenderer<EraseModePostProcessPPSSettings>
{
}
