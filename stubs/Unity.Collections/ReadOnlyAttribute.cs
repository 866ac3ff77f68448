// Stand-in for Unity.Collections.ReadOnlyAttribute: marks a job's container as read only; it changes nothing here.
using System;

namespace Unity.Collections
{
    public sealed class ReadOnlyAttribute : Attribute
    {
    }
}
