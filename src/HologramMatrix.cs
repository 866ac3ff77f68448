/*
 * Holds a single Vector3 field named matrix.
 */
using UnityEngine;

public struct HologramMatrix
{
    public Vector3 matrix;
}
