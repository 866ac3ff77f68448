// Stand-in for UnityEngine.RuntimeInitializeOnLoadMethodAttribute: the host runs these methods at start.
using System;

namespace UnityEngine
{
    public enum RuntimeInitializeLoadType
    {
        BeforeSplashScreen
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
        {
        }
    }
}
