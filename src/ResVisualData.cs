/*
 * Plain struct bundling a position, a rotation and an unsigned data field.
 */
using UnityEngine;

public struct ResVisualData
{
    public Vector3 position;
    public Quaternion rotation;
    public uint data;
}
