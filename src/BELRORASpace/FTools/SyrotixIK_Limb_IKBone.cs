/*
 * Holds per-bone IK data for the limb. Init stores the root, derives the bone's orientation frame
 * from its child's position and a pole normal, and snapshots the bone's current world pose.
 * RefreshOrientations records the rotation offset between the bone and a look rotation toward the
 * child, so GetRotation can later turn any aim direction and pole back into a bone rotation.
 * CaptureSourceAnimation re-snapshots the pose without recomputing that frame. Init or
 * RefreshOrientations must run before GetRotation, or targetToLocalSpace keeps whatever value it
 * had.
 */
using System.Runtime.CompilerServices;
using UnityEngine;


namespace BELRORASpace.FTools
{
    public partial class SyrotixIK_Limb : FIK_ProcessorBase<SyrotixIK_Limb.IKBone>
    {
        /// <summary>
        /// Single bone container for IK processing
        /// </summary>
        public class IKBone : FIK_IKBoneBase
        {
            #region Other limb bone processing elements
            /// <summary>
            /// Target goal tfs rotation matrix multiplication for target direction rotation
            /// </summary>
            [SerializeField]
            public Quaternion targetToLocalSpace;

            /// <summary>
            /// Default normal orientation realtive to local space of bone
            /// </summary>
            [SerializeField]
            public Vector3 defaultLocalPoleNormal = Vector3.right;
            #endregion


            // Additional elements

            public Vector3 _right;
            /// <summary>
            /// Filled by RefreshOrientations: _up is the normalized pole normal, _forward its cross
            /// product with the child direction.
            /// </summary>
            public Vector3 _up;
            public Vector3 _forward;
            /// <summary>
            /// World-space pose snapshots written by Init and CaptureSourceAnimation.
            /// </summary>
            public Vector3 _srcPosition;
            public Quaternion _srcRotation;

            public Vector3 right
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return _right; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { _right = value; }
            }

            public Vector3 up
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return _up; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { _up = value; }
            }

            public Vector3 forward
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return _forward; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { _forward = value; }
            }

            public Vector3 srcPosition
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return _srcPosition; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { _srcPosition = value; }
            }

            public Quaternion srcRotation
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return _srcRotation; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { _srcRotation = value; }
            }


            /// <summary>
            /// Initialization method in which any references are getting setup, should be called on separate object outside inspector method
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Init(Transform root, Vector3 childPosition, Vector3 orientationNormal)
            {
                _root = root;
                RefreshOrientations(childPosition, orientationNormal);
                // Records the world pose at Init time, the same snapshot CaptureSourceAnimation
                // takes later.
                srcPosition = Transform.position;
                srcRotation = Transform.rotation;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void RefreshOrientations(Vector3 childPosition, Vector3 orientationNormal)
            {
                // Unit direction from this bone to its child, e.g. a bone at the origin with its
                // child at (0,0,2) gives (0,0,1).
                right = (childPosition - Transform.position).normalized;
                up = orientationNormal.normalized;
                // forward is built from up, which is taken from the given orientation normal.
                forward = Vector3.Cross(up, right);
                // Aims forward at the child with the pole as the up hint; e.g. bone at the origin,
                // child at (0,0,2) and normal (0,1,0) gives identity.
                Quaternion defaultTargetRotation = Quaternion.LookRotation(childPosition - Transform.position, orientationNormal);
                // Offset from the bone's current world rotation to that look rotation, so
                // Transform.rotation * targetToLocalSpace equals defaultTargetRotation;
                // GetRotation undoes it.
                targetToLocalSpace = RotationToLocal(Transform.rotation, defaultTargetRotation);
                // Pole normal rewritten in the bone's local space by applying the inverse of its
                // current world rotation.
                defaultLocalPoleNormal = Quaternion.Inverse(Transform.rotation) * orientationNormal;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void CaptureSourceAnimation()
            {
                // Re-snapshots only the world pose; the orientation data from RefreshOrientations
                // stays as it was.
                srcPosition = Transform.position;
                srcRotation = Transform.rotation;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static Quaternion RotationToLocal(Quaternion parent, Quaternion rotation)
            {
                // Expresses a world rotation relative to parent; with an identity parent the
                // rotation comes back unchanged.
                return Quaternion.Inverse(parent) * rotation;
            }

            /// <summary>
            /// Getting rotation for this ik bone by orientation direction specified in Init function
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Quaternion GetRotation(Vector3 direction, Vector3 orientationNormal)
            {
                // Inverse of the offset from RefreshOrientations: called with the same direction
                // and normal used there, it returns the bone's rotation from that moment, e.g. an
                // identity look rotation and an identity offset give identity.
                return Quaternion.LookRotation(direction, orientationNormal) * Quaternion.Inverse(targetToLocalSpace);
            }

        }
    }
}
