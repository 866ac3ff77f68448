// Stand-in for UnityEngine.AudioSource: keeps the clips asked to play; nothing is played aloud.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip lastPlayedClip { get; private set; }

        public void PlayOneShot(AudioClip clip)
        {
            lastPlayedClip = clip;
        }
    }
}
