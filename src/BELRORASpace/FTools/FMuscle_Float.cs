using UnityEngine;
using System.Runtime.CompilerServices;

namespace BELRORASpace.FTools
{
    public class FMuscle_Float : FMuscle_Motor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override float GetDiff(float current, float desired)
        {
            // Plain signed difference; positive when current is above desired.
            return current - desired;
        }
    }
}
