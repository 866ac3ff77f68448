// Stand-in for Unity.Mathematics.quaternion: a rotation held as a float4, made from the engine's Quaternion.
using System;

namespace Unity.Mathematics
{
    [Serializable]
    public struct quaternion
    {
        public float4 value;

        public quaternion(float x, float y, float z, float w)
        {
            value = new float4(x, y, z, w);
        }

        public static implicit operator quaternion(UnityEngine.Quaternion q) => new quaternion(q.x, q.y, q.z, q.w);
    }
}
