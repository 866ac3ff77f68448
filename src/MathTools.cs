/*
 * Conversion helpers: the Vector3 overload returns its input unchanged, and the float4 overload
 * copies x, y, z and w into a Quaternion.
 */
using Unity.Mathematics;
using UnityEngine;

public static class MathTools
{
    public static Vector3 FromInts(Vector3 value)
    {
        return value;
    }

    public static Quaternion FromInts(float4 value)
    {
        return new Quaternion(value.x, value.y, value.z, value.w);
    }
}
