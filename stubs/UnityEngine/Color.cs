// Stand-in for UnityEngine.Color: an RGBA colour.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
    }
}
