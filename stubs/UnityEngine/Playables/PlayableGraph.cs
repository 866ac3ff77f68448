// Stand-in for UnityEngine.Playables.PlayableGraph: the playables namespace the animation package imports; nothing in it is called.
namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
    }
}
