/*
 * Defines a box-shaped volume that returns a 0..1 weight for how deep a point lies inside it.
 * PlayerFog polls every box each frame through Evaluate. Enabling or disabling a box makes the
 * first PlayerFog found reapply its settings.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class FogOverrideBox : MonoBehaviour
{
    [HeaderAttribute("Fog Settings")]
    public FogProfile fogProfile;
    [SerializeField]
    public Vector3 fadeDistances = Vector3.one;
    [Range(0, 10)]
    public int priority;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float Evaluate(Vector3 playerPosn)
    {
        Transform transform = base.transform;
        // Moves the point into the box's rotated frame, with the transform position as origin.
        // Position is not divided by scale, so the box spans 0..lossyScale on each axis from its
        // pivot corner instead of being centred on it.
        Vector3 vector = Quaternion.Inverse(transform.rotation) * (playerPosn - transform.position);
        if (vector.x > 0f && vector.x < transform.lossyScale.x && vector.y > 0f && vector.y < transform.lossyScale.y && vector.z > 0f && vector.z < transform.lossyScale.z)
        {
            // The weight is the smallest per-axis depth, each capped by its fade distance, then
            // clamped to 0..1. Example: local (0.3, 5, 5) with fadeDistances (1, 1, 1) gives 0.3;
            // a depth past 1 on every axis gives 1.
            return Mathf.Clamp01(Mathf.Min(Mathf.Min(Mathf.Min(vector.x, fadeDistances.x), Mathf.Min(vector.y, fadeDistances.y)), Mathf.Min(vector.z, fadeDistances.z)));
        }
        else
        {
            return 0.0f;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        PlayerFog playerFog = FindFirstObjectByType<PlayerFog>();
        if (playerFog != null)
        {
            playerFog.ForceUpdateSettings(fogProfile);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        PlayerFog playerFog = FindFirstObjectByType<PlayerFog>();
        if (playerFog != null)
        {
            playerFog.ForceUpdateSettings(fogProfile);
        }
    }
}
