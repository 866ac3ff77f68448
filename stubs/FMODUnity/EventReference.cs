// Stand-in for FMODUnity.EventReference: names a sound event of the FMOD project by its path.
using System;

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public string Path;

        public bool IsNull => string.IsNullOrEmpty(Path);
    }
}
