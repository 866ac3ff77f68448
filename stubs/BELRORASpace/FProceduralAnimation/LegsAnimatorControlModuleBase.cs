// Stand-in for the package's LegsAnimatorControlModuleBase: the hooks the legs animator calls on each module.
using UnityEngine;

namespace BELRORASpace.FProceduralAnimation
{
    public abstract class LegsAnimatorControlModuleBase : ScriptableObject
    {
        public virtual void OnInit(LegsAnimator.LegsAnimatorCustomModuleHelper helper)
        {
        }

        public virtual void OnAfterAnimatorCaptureUpdate(LegsAnimator.LegsAnimatorCustomModuleHelper helper)
        {
        }

        public virtual void Leg_LateUpdate(LegsAnimator.LegsAnimatorCustomModuleHelper helper, LegsAnimator.Leg leg)
        {
        }
    }
}
