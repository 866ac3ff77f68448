/*
 * Drives lights placed at two transforms for two effects. The laser flash fades over a duration
 * through a coroutine. The ping-tool light stays lit until HideForPingTool. The first setup call
 * records one light's range and intensity as a base, and later values scale from it. lights and
 * fastGILights are indexed together, and lightTransforms needs at least two entries.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using ModApi;
using UnityEngine;

public class LaserLightManager : MonoBehaviour
{
    public const float LIGHT_SCALAR = 1f;
    public Transform[] lightTransforms;
    public Light[] lights;
    public UL_FastGI[] fastGILights;
    /// <summary>
    /// Stays false until the base values are captured, so the base comes from the light's authored
    /// settings before any call changes them.
    /// </summary>
    public bool rangeSet;
    public float baseRange;
    public float baseIntensity;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupForLaserGun(Color lightColor, AnimationCurve rangeCurve, AnimationCurve intensityCurve, float duration, Vector3 start, Vector3 end)
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].color = lightColor;
            // Only the first light's values are recorded, because rangeSet flips during i = 0.
            if (!rangeSet)
            {
                baseRange = lights[i].range;
                baseIntensity = lights[i].intensity;
                rangeSet = true;
            }
        }
        // Laser mode puts the lights exactly at the beam ends, whereas the ping tool insets them.
        lightTransforms[0].position = start;
        lightTransforms[1].position = end;
        // Nothing stops an earlier fade, so each call starts another coroutine that runs alongside
        // any still going.
        StartCoroutine(FadeOut(rangeCurve, intensityCurve, duration));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator FadeOut(AnimationCurve rangeCurve, AnimationCurve intensityCurve, float duration)
    {
        float num;
        // Time advances by the game's render delta each frame, and num runs 0..1 as curve time.
        // Example: duration 0.5 with delta 0.1 samples the curves at about 0, 0.2, 0.4, 0.6 and
        // 0.8.
        for (float fadeIn = 0f; fadeIn < duration; fadeIn += Game.instance.renderDeltaTime)
        {
            num = (fadeIn / duration);
            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].intensity = baseIntensity * intensityCurve.Evaluate(num);
                lights[i].range = baseRange * rangeCurve.Evaluate(num);
                lights[i].enabled = true;
                // Setting the mask to zero clears every obstruction layer on each GI light, every
                // frame of the fade.
                fastGILights[i].obstructionLayerMask = 0;
            }
            yield return null;
        }
        // After the fade all lights switch off, and intensity and range keep their last sampled
        // values.
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].enabled = false;
        }

        yield break;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupForPingTool(float distance, Color lightColor, Vector3 start, Vector3 end)
    {
        if (!rangeSet)
        {
            baseRange = lights[0].range;
            baseIntensity = lights[0].intensity;
            rangeSet = true;
        }
        for (int i = 0; i < lights.Length; i++)
        {
            // Intensity grows with distance. Example: distance 170 with base intensity 2 gives 10
            // + 0.2 = 10.2.
            lights[i].intensity = distance / 17f + baseIntensity * 0.1f;
            // Range gains 0.7 per unit of distance, capped at 500 extra. Example: distance 1000
            // adds 500, not 700.
            lights[i].range = baseRange + Mathf.Clamp(distance * 0.7f, 0f, 500f);
            lights[i].transform.forward = Vector3.down;
            lights[i].enabled = true;
            // Shifts bind tighter than ^, so this clears the onBelt and terrain bits and keeps the
            // other mask bits. When the two layers differ, XOR of the two bits equals their OR.
            fastGILights[i].obstructionLayerMask = ~(1 << Layers.onBelt ^ 1 << Layers.terrain) & fastGILights[i].obstructionLayerMask;
        }
        Vector3 vector = Vector3.Normalize(end - start);
        Transform transform = lightTransforms[0];
        // The lights sit at 3% and 97% along the segment, each with its up axis along the
        // start-to-end direction.
        transform.position = Vector3.Lerp(start, end, 0.03f);
        transform.up = vector;
        transform = lightTransforms[1];
        transform.position = Vector3.Lerp(start, end, 0.97f);
        transform.up = vector;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HideForPingTool()
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].enabled = false;
            fastGILights[i].obstructionLayerMask = ~(1 << Layers.onBelt ^ 1 << Layers.terrain) & fastGILights[i].obstructionLayerMask;
        }
    }
}
