using UnityEngine;

/// <summary>
/// Pairs a grid position with a rotation.
/// </summary>
public struct BeltPlacement
{
    public Vector3Int position;
    public Quaternion rotation;
}
