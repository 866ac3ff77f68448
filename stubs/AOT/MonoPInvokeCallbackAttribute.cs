// Stand-in for AOT.MonoPInvokeCallbackAttribute: marks a static method that native code calls back; a marker only.
using System;

namespace AOT
{
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
