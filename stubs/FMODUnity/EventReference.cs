// Stand-in for FMODUnity.EventReference: names a sound event of the FMOD project.
using System;

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
    }
}
