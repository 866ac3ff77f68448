// Stand-in for FMODUnity.RuntimeManager: creates event instances and holds the global parameters; nothing is played aloud.
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>
    /// Makes instances from any path without banks, and HasBankLoaded is always false, unlike
    /// FMODUnity, which reports whether the bank is loaded.
    /// </summary>
    public static class RuntimeManager
    {
        public static FMOD.Studio.System StudioSystem { get; } = new FMOD.Studio.System();

        public static Vector3 SoundCenterInWorldPosition { get; set; }

        public static EventInstance CreateInstance(EventReference eventReference) => EventInstance.Create(GetEventDescription(eventReference));

        public static EventDescription GetEventDescription(EventReference eventReference) => new EventDescription(eventReference.Path);

        public static bool HasBankLoaded(string loadedBank) => false;

        public static void PlayOneShot(EventReference eventReference, Vector3 position = default) => PlayOneShot(eventReference.Path, position);

        public static void PlayOneShot(string path, Vector3 position = default)
        {
            EventInstance instance = CreateInstance(new EventReference { Path = path });
            instance.set3DAttributes(new FMOD.ATTRIBUTES_3D { position = new FMOD.VECTOR { x = position.x, y = position.y, z = position.z } });
            instance.start();
            instance.release();
        }
    }
}
