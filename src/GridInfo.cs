/*
 * Serializable placement record for a machine: origin voxel, yaw in degrees, size and state flags.
 * Helpers derive from it the rotation, the rotated footprint and an axis-aligned box. Rotation
 * comes from yawRotation alone, so every derived value assumes a turn about Y only.
 */
using System;
using Unity.Mathematics;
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
    public byte currentUncheckedDir;
    public Vector3Int currentUncheckedPos;
    public Vector3Int length;
    public Vector3 endPos;
    public TransientAlignment TransientAlignmentData;

    [Serializable]
    public struct TransientAlignment
    {
        public bool myAlignmentType;
        public int[] otherAlignmentIndices;
        public GridInfo[] myAlignmentIndices;
        public Vector3 worldSpaceOrigin;
    }

    public bool isAligned => TransientAlignmentData.myAlignmentType;

    public float4 GridRotation
    {
        get
        {
            Quaternion q = rotation;
            return new float4(q.x, q.y, q.z, q.w);
        }
    }

    public Vector3Int GridRightAxis()
    {
        // Rounding snaps away float error; yaw 90 turns right into (0,0,-1).
        return Vector3Int.RoundToInt(rotation * Vector3.right);
    }

    public Matrix4x4 PeekOrientationMatrix()
    {
        return Matrix4x4.TRS(originGridCoord, rotation, Vector3.one);
    }

    public Quaternion rotation => Quaternion.Euler(0f, yawRotation, 0f);

    public Vector3Int rotatedDimensions
    {
        get
        {
            // Zero or negative sizes are clamped to 1 on each axis.
            Vector3Int size = new Vector3Int(Math.Max(dimensions.x, 1), Math.Max(dimensions.y, 1), Math.Max(dimensions.z, 1));
            // Odd quarter turns swap X and Z: (2,1,3) at yaw 90 becomes (3,1,2), yaw 180 keeps it,
            // and yaw 45 gives 0 and so is not swapped.
            return (yawRotation / 90) % 2 == 0 ? size : new Vector3Int(size.z, size.y, size.x);
        }
    }

    public InstanceAABB GetBounds()
    {
        // The far corner is the origin plus the rotated size, so the box always extends toward
        // positive axes whatever the yaw.
        return new InstanceAABB(originGridCoord, originGridCoord + rotatedDimensions);
    }
}
