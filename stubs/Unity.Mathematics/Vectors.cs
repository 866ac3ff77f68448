// Stand-in for Unity.Mathematics' small vector types: float2, float3, float4 and int4 with their engine conversions.
using System;
using UnityEngine;

namespace Unity.Mathematics
{
    [Serializable]
    public struct float2
    {
        public float x;
        public float y;

        public float2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Only this direction converts here; Unity.Mathematics also converts a Vector2 to a float2
        /// implicitly.
        /// </summary>
        public static implicit operator Vector2(float2 v) => new Vector2(v.x, v.y);
    }

    [Serializable]
    public struct float3
    {
        public float x;
        public float y;
        public float z;

        public float3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator float3(Vector3 v) => new float3(v.x, v.y, v.z);

        public static implicit operator Vector3(float3 v) => new Vector3(v.x, v.y, v.z);
    }

    [Serializable]
    public struct float4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public float4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static implicit operator float4(float v) => new float4(v, v, v, v);
    }

    [Serializable]
    public struct int4
    {
        public int x;
        public int y;
        public int z;
        public int w;
    }
}
