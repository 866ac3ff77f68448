/*
 * Serializable axis-aligned box stored as min and max corners; for min (0,0,0) and max (2,4,6) the
 * center is (1,2,3).
 */
using System;
using UnityEngine;

[Serializable]
public struct InstanceAABB
{
    public Vector3 min;
    public Vector3 max;

    public InstanceAABB(Vector3 min, Vector3 max)
    {
        this.min = min;
        this.max = max;
    }

    public Vector3 center => (min + max) * 0.5f;
}
