// Stand-in for UnityEngine.AnimationClip: a named animation asset.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }
}
