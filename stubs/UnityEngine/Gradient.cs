// Stand-in for UnityEngine.Gradient: a colour ramp the inspector sets.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
    }
}
