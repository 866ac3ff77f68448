// Stand-in for RootMotion.FinalIK, the inverse kinematics components: keep their effector targets and weights.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class IKEffector
    {
        public Transform target;
        public float positionWeight;
        public float rotationWeight;
    }

    public class IKSolverFullBodyBiped
    {
        public IKEffector rightHandEffector = new IKEffector();
        public IKEffector leftHandEffector = new IKEffector();
        public IKEffector rightFootEffector = new IKEffector();
        public IKEffector leftFootEffector = new IKEffector();
    }

    /// <summary>
    /// Nothing is solved here, unlike Final IK, which moves the limbs toward the effector targets.
    /// </summary>
    public class FullBodyBipedIK : MonoBehaviour
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
    }

    public class AimIK : MonoBehaviour
    {
    }

    public class LimbIK : MonoBehaviour
    {
    }
}
