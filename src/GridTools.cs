/*
 * Placement helpers: a descriptor that wraps a packed direction, a builder of four horizontal
 * probe offsets, and composition of a float4 rotation with extra yaw.
 */
using Unity.Mathematics;
using UnityEngine;

public static class GridTools
{
    public struct MachineGridUnitDescriptor
    {
        /// <summary>
        /// Holds one default descriptor whose packedGridDir is zero.
        /// </summary>
        public static readonly MachineGridUnitDescriptor[] middleDescriptorArray = { new MachineGridUnitDescriptor() };

        public Vector3Int packedGridDir;
    }

    public static MachineGridUnitDescriptor[] DirFromSearchIndices(ref Vector3Int length)
    {
        // Reach is the larger of the X and Z lengths, with a minimum of 1: (3,0,5) gives 5 and
        // (0,0,0) gives 1. The offsets follow in the order +X, -X, +Z, -Z.
        int reach = Mathf.Max(1, Mathf.Max(length.x, length.z));
        return new[]
        {
            new MachineGridUnitDescriptor { packedGridDir = new Vector3Int(reach, 0, 0) },
            new MachineGridUnitDescriptor { packedGridDir = new Vector3Int(-reach, 0, 0) },
            new MachineGridUnitDescriptor { packedGridDir = new Vector3Int(0, 0, reach) },
            new MachineGridUnitDescriptor { packedGridDir = new Vector3Int(0, 0, -reach) }
        };
    }

    public static Vector3 GetTransformPosFromOriginIntsSpecified(Vector3Int position, Vector3Int rightAxis, float4 rotation, int sizeX, int sizeY)
    {
        // Returns the position unchanged; the other arguments do not affect the result.
        return position;
    }

    public static float4 MakeRotationQuaternionFromOrigin(float4 rotation, Vector3Int rightAxis, int extraYaw)
    {
        // The extra yaw is multiplied on the right, so it turns about the already rotated Y axis.
        Quaternion q = new Quaternion(rotation.x, rotation.y, rotation.z, rotation.w) * Quaternion.Euler(0f, extraYaw, 0f);
        return new float4(q.x, q.y, q.z, q.w);
    }
}
