/*
 * Stateless extension helpers that convert between voxel coordinates, world vectors, Quaternion
 * and float4, plus thin float wrappers around Mathf. Each is a single expression, and none depends
 * on another.
 */
using Unity.Mathematics;
using UnityEngine;

public static class GridExtensions
{
    public static bool IsOnPositiveSideOfAxis(this Vector3Int direction, Vector3Int axis)
    {
        // This is a dot product test. Direction (1,0,0) against axis (1,0,0) gives 1, so true;
        // against (0,1,0) it gives 0, so false, as does a zero axis.
        return direction.x * axis.x + direction.y * axis.y + direction.z * axis.z > 0;
    }

    public static Vector3 RelativeToGridOrientation(this Vector3 direction, Orientation orientation)
    {
        // Each orientation step adds 90° of yaw about Y; the value 1 turns (0,0,1) into (1,0,0).
        return Quaternion.Euler(0f, 90f * (int)orientation, 0f) * direction;
    }

    public static Vector3 ApplyMatrix4x4bits(this Vector3 point, Matrix4x4 matrix)
    {
        return matrix.MultiplyPoint(point);
    }

    public static Vector3 ApplyQuat(this Vector3Int direction, Quaternion rotation)
    {
        return rotation * direction;
    }

    public static Quaternion ToUnity(this float4 value)
    {
        return new Quaternion(value.x, value.y, value.z, value.w);
    }

    public static float4 ToAxlePortQuaternion(this Vector3Int direction)
    {
        Quaternion q = Quaternion.LookRotation(direction);
        return new float4(q.x, q.y, q.z, q.w);
    }

    public static Vector3Int RoundToVoxel(this Vector3 value)
    {
        return Vector3Int.RoundToInt(value);
    }

    public static Vector3Int ToVoxel(this Vector3 value)
    {
        // Halves always round up here, while RoundToVoxel uses Mathf.RoundToInt, which rounds
        // halves to even. So 2.5 becomes 3 here but 2 there, and -0.5 becomes 0 here.
        return new Vector3Int(Mathf.FloorToInt(value.x + 0.5f), Mathf.FloorToInt(value.y + 0.5f), Mathf.FloorToInt(value.z + 0.5f));
    }

    public static Vector3 ToGeneralVector3(this Vector3Int value)
    {
        return value;
    }

    public static Vector3 Rotate(this Vector3 value, Quaternion rotation)
    {
        return rotation * value;
    }

    public static float Abs(this float value)
    {
        return Mathf.Abs(value);
    }

    public static float Max(this float value, float other)
    {
        return Mathf.Max(value, other);
    }

    public static float Min(this float value, float other)
    {
        return Mathf.Min(value, other);
    }

    public static float As(this float value, float reference)
    {
        // The value comes back unchanged, and reference is ignored.
        return value;
    }

    public static float Round(this float value)
    {
        return Mathf.Round(value);
    }

    public static float ReturnIfTrue(this bool condition, float whenTrue, float whenFalse)
    {
        return condition ? whenTrue : whenFalse;
    }

    public static float W(this float4 value)
    {
        return value.w;
    }

    public static Vector3Int GetWorldDirFromIndex(this BuildDirection direction, int index)
    {
        // The double modulo keeps the index in 0–3 even for negative sums. Direction 0 with index
        // -1 gives (-1 % 4 + 4) % 4 = 3, which is (-1,0,0).
        switch ((((int)direction + index) % 4 + 4) % 4)
        {
            case 0: return new Vector3Int(0, 0, 1);
            case 1: return new Vector3Int(1, 0, 0);
            case 2: return new Vector3Int(0, 0, -1);
            default: return new Vector3Int(-1, 0, 0);
        }
    }

    public static Vector3 Flatten(this Vector3 value)
    {
        // Drops the height, keeping only X and Z.
        return new Vector3(value.x, 0f, value.z);
    }
}
