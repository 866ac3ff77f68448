// Stand-in for UnityEngine.RuntimeAnimatorController: the controller asset and the clips it holds.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
}
