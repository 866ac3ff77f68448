// Stand-in for UnityEngine.Ray: a half-line from an origin along a unit direction.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }

        public Vector3 direction { get; }
    }
}
