/*
 * Carries the position of one visual instance as a four-component vector.
 */
using UnityEngine;

public struct VisualInstanceData
{
    public Vector4 position;
}
