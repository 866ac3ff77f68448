// Stand-in for the package's FMuscle_Motor: a damped spring that pushes a value along the subclass's desired-minus-current difference.
using System;

namespace BELRORASpace.FTools
{
    [Serializable]
    public abstract class FMuscle_Motor
    {
        public float Velocity;

        public abstract float GetDiff(float current, float desired);

        public float Update(float deltaTime, float current, float desired, float stiffness, float damping)
        {
            Velocity += (GetDiff(current, desired) * stiffness - Velocity * damping) * deltaTime;
            return current + Velocity * deltaTime;
        }
    }
}
