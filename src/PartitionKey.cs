/*
 * Serializable key that bundles owner, grid position, facing, build mode and color, plus a UID
 * that the constructor sets to zero. It turns the facing into a yaw angle and offers a default key
 * at the origin for a given owner.
 */
using System;
using UnityEngine;

[Serializable]
public struct PartitionKey
{
    public string owner;
    public Vector3Int position;
    public Direction_6Way facing;
    public BuilderInfo.BuildMode buildMode;
    public ColorID color;
    public uint UID;

    public PartitionKey(string owner, Vector3Int position, Direction_6Way facing, BuilderInfo.BuildMode buildMode, ColorID color)
    {
        this.owner = owner;
        this.position = position;
        this.facing = facing;
        this.buildMode = buildMode;
        this.color = color;
        UID = 0;
    }

    /// <summary>
    /// Right gives 90, Back 180 and Left 270; Forward and every other facing give 0.
    /// </summary>
    public int yawRotation => facing == Direction_6Way.Right ? 90 : facing == Direction_6Way.Back ? 180 : facing == Direction_6Way.Left ? 270 : 0;

    public static PartitionKey ZeroKey(string owner)
    {
        // Key at grid origin, facing Forward, Default build mode and Grey color, with UID 0.
        return new PartitionKey(owner, Vector3Int.zero, Direction_6Way.Forward, BuilderInfo.BuildMode.Default, ColorID.Grey);
    }
}
