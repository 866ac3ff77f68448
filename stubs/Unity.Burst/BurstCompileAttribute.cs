// Stand-in for Unity.Burst.BurstCompileAttribute: marks a job for the Burst compiler; it changes nothing here.
using System;

namespace Unity.Burst
{
    public sealed class BurstCompileAttribute : Attribute
    {
    }
}
