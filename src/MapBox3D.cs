/*
 * Axis box given by its minimum and maximum corners, stored exactly as passed without reordering.
 */
using UnityEngine;

public struct MapBox3D
{
    public Vector3 min;
    public Vector3 max;

    public MapBox3D(Vector3 min, Vector3 max)
    {
        this.min = min;
        this.max = max;
    }
}
