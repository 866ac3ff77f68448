using UnityEngine;
using System.Runtime.CompilerServices;

namespace BELRORASpace.FTools
{
    public class FMuscle_Float : FMuscle_Motor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override float GetDiff(float current, float desired)
        {
            // Desired minus current, as FMuscle_Angle, so the motor pushes toward the target.
            return desired - current;
        }
    }
}
