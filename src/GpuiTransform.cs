/*
 * Carries a per-instance scale and rotation pair as plain fields with no behaviour.
 */
using UnityEngine;

public struct GpuiTransform
{
    public Vector3 DynamicLocalScale;
    public Quaternion DynamicLocalRotation;
}
