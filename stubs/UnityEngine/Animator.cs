// Stand-in for UnityEngine.Animator: keeps its controller and finds humanoid bones among its children by name.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => FindBone(transform, humanBoneId.ToString());

        static Transform FindBone(Transform parent, string boneName)
        {
            foreach (Transform child in parent.children)
            {
                Transform found = child.name == boneName ? child : FindBone(child, boneName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
