// Stand-in for the package's FEngineering helpers: finds the animator that drives a character rig.
using UnityEngine;

namespace BELRORASpace
{
    public static class FEngineering
    {
        public static Animator GetAnimatorMainController(Animator animator)
        {
            Animator main = animator;
            Transform parent = animator.transform.parent;
            while (parent != null)
            {
                Animator above = parent.GetComponent<Animator>();
                if (above != null)
                {
                    main = above;
                }
                parent = parent.parent;
            }
            return main;
        }
    }
}
