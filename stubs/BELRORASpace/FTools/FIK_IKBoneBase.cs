// Stand-in for the package's FIK_IKBoneBase: one IK bone's transform, its rest rotations and its goal.
using System;
using UnityEngine;

namespace BELRORASpace.FTools
{
    [Serializable]
    public class FIK_IKBoneBase
    {
        Transform bone;

        public Transform _root;
        public Quaternion defaultLocalRotation = Quaternion.identity;
        public Quaternion fixedDefLocalRotation = Quaternion.identity;
        public Quaternion PreIKAnimatorRotation = Quaternion.identity;
        public Quaternion TargetRotation = Quaternion.identity;
        public Vector3 directionProportionVector;
        public Vector3 GoalPos;

        public Transform transform
        {
            get => bone;
            set
            {
                bone = value;
                if (value != null)
                {
                    defaultLocalRotation = value.localRotation;
                    fixedDefLocalRotation = value.localRotation;
                    PreIKAnimatorRotation = value.rotation;
                }
            }
        }

        public Transform Transform => bone;

        public Vector3 position => bone != null ? bone.position : Vector3.zero;

        public Quaternion ParentRotation => bone != null && bone.parent != null ? bone.parent.rotation : Quaternion.identity;
    }
}
