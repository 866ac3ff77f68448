/*
 * Finds an animator's root and upper leg bones, and measures the average upper leg height above
 * the root.
 */
using UnityEngine;

public static class BotBehaviour
{
    public struct Humanoid
    {
        public Transform root;
        public Transform leftUpperLeg;
        public Transform rightUpperLeg;

        public float LegHeight(float fallback)
        {
            // Returns the fallback when the root or either bone is missing; GetBoneTransform
            // returns null on non-humanoid rigs.
            if (root == null || leftUpperLeg == null || rightUpperLeg == null)
            {
                return fallback;
            }
            return (leftUpperLeg.position.y + rightUpperLeg.position.y) * 0.5f - root.position.y;
        }
    }

    public static Humanoid FindHumanoid(Animator animator)
    {
        return new Humanoid
        {
            root = animator.transform,
            leftUpperLeg = animator.GetBoneTransform(HumanBodyBones.LeftUpperLeg),
            rightUpperLeg = animator.GetBoneTransform(HumanBodyBones.RightUpperLeg)
        };
    }
}
