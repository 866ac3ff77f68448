// Stand-in for Unity.Mathematics.float4x4: a column-major 4x4 matrix built from translation, rotation and scale or from a Matrix4x4.
using System;
using UnityEngine;

namespace Unity.Mathematics
{
    [Serializable]
    public struct float4x4
    {
        public float4 c0;
        public float4 c1;
        public float4 c2;
        public float4 c3;

        public static float4x4 TRS(float3 translation, quaternion rotation, float3 scale)
        {
            float4 q = rotation.value;
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            return new float4x4
            {
                c0 = new float4((1f - 2f * (yy + zz)) * scale.x, 2f * (xy + wz) * scale.x, 2f * (xz - wy) * scale.x, 0f),
                c1 = new float4(2f * (xy - wz) * scale.y, (1f - 2f * (xx + zz)) * scale.y, 2f * (yz + wx) * scale.y, 0f),
                c2 = new float4(2f * (xz + wy) * scale.z, 2f * (yz - wx) * scale.z, (1f - 2f * (xx + yy)) * scale.z, 0f),
                c3 = new float4(translation.x, translation.y, translation.z, 1f)
            };
        }

        public static implicit operator float4x4(Matrix4x4 m) => new float4x4
        {
            c0 = new float4(m.m00, m.m10, m.m20, m.m30),
            c1 = new float4(m.m01, m.m11, m.m21, m.m31),
            c2 = new float4(m.m02, m.m12, m.m22, m.m32),
            c3 = new float4(m.m03, m.m13, m.m23, m.m33)
        };

        public static implicit operator Matrix4x4(float4x4 m) => new Matrix4x4(
            new Vector4(m.c0.x, m.c0.y, m.c0.z, m.c0.w),
            new Vector4(m.c1.x, m.c1.y, m.c1.z, m.c1.w),
            new Vector4(m.c2.x, m.c2.y, m.c2.z, m.c2.w),
            new Vector4(m.c3.x, m.c3.y, m.c3.z, m.c3.w));
    }
}
