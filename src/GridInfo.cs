using System;
using UnityEngine;

[Serializable]
public struct GridInfo
{
    public Vector3Int originGridCoord;
    public int yawRotation;
    public Vector3Int dimensions;
    public int variationIndex;
    public bool isActive;
    public bool isConnectedToGrid;
    public float transientPowerRatio;

    public Quaternion rotation => Quaternion.Euler(0f, yawRotation, 0f);

    public Vector3Int rotatedDimensions
    {
        get
        {
            Vector3Int size = new Vector3Int(Math.Max(dimensions.x, 1), Math.Max(dimensions.y, 1), Math.Max(dimensions.z, 1));
            return (yawRotation / 90) % 2 == 0 ? size : new Vector3Int(size.z, size.y, size.x);
        }
    }

    public InstanceAABB GetBounds()
    {
        return new InstanceAABB(originGridCoord, originGridCoord + rotatedDimensions);
    }
}
