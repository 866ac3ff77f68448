// Stand-in for FMODUnity.ParamRefAttribute: marks a string field as the name of an FMOD parameter; a marker only.
using System;

namespace FMODUnity
{
    public sealed class ParamRefAttribute : Attribute
    {
    }
}
