// Stand-in for FMODUnity.RuntimeManager: creates event instances; nothing is played aloud.
using FMOD.Studio;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static EventInstance CreateInstance(EventReference eventReference) => EventInstance.Create();
    }
}
