// Stand-in for UnityEngine.AudioClip: a sound asset; nothing is played aloud.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
