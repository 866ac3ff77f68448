// Stand-in for UnityEngine.AudioSource: plays nothing aloud.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
