/*
 * Motor difference as the shortest signed angle: current 350, desired 10 gives 20, not -340.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace BELRORASpace.FTools
{
    public class FMuscle_Angle : FMuscle_Motor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override float GetDiff(float current, float desired)
        {
            return Mathf.DeltaAngle(current, desired);
        }
    }
}
