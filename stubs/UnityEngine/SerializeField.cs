// Stand-in for UnityEngine.SerializeField: marks a private field that Unity fills.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
