// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute: an editor-time rename marker.
using System;

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
