// Stand-in for the package's FIK_ProcessorBase: an IK processor's root, goal, hint and the start, middle and end bones of its limb.
using System;
using System.Reflection;
using UnityEngine;

namespace BELRORASpace.FTools
{
    [Serializable]
    public abstract class FIK_ProcessorBase
    {
        public bool doNotUpdate;
        public float IKWeight = 1f;
        public float CompiledWeight;
        public bool hasHintTransform;
        public Vector3 targetPosition;
        public Vector3 targetFlexNormal;
        public Vector3 unnormalizedFlexNormal;
        public Vector3 defaultFlexNormal;
        public FIK_IKBoneBase handler = new FIK_IKBoneBase();
        public Transform rotationHandler;
        public float footRotationSetup = 1f;
        public float totalBonesLength;
        public float BonesLengthOffset;
        public float abcIKPositionWeight;
        public float ikScaleReference = 1f;
        public Transform _root;
        public Transform _pelvis;
        public Transform tempParent;
        public Vector3 initialWorldPosition;

        public dynamic start { get => LimbBone(0); set => SetLimbBone(0, value); }

        public dynamic middle { get => LimbBone(1); set => SetLimbBone(1, value); }

        public dynamic end { get => LimbBone(2); set => SetLimbBone(2, value); }

        public Quaternion OrientHint => _root != null ? _root.rotation : Quaternion.identity;

        public Vector3 targetHandlePositionNormalized => _root == null ? targetPosition : _root.position + (targetPosition - _root.position).normalized * totalBonesLength;

        public abstract void Init(Transform root);

        public abstract void PreCalibrate();

        public virtual void Update()
        {
            CompiledWeight = doNotUpdate ? 0f : Mathf.Clamp01(IKWeight);
            abcIKPositionWeight = CompiledWeight;
            handler.GoalPos = targetPosition;
            FIK_IKBoneBase first = start;
            FIK_IKBoneBase mid = middle;
            FIK_IKBoneBase last = end;
            if (first != null && mid != null && last != null)
            {
                totalBonesLength = (mid.position - first.position).magnitude + (last.position - mid.position).magnitude;
            }
        }

        public Transform ParentReference() => _pelvis != null ? _pelvis : _root;

        public void SetInitialWorldPosition(Vector3 position)
        {
            initialWorldPosition = position;
        }

        Array LimbBones => GetType().GetField("IKBones", BindingFlags.Instance | BindingFlags.Public)?.GetValue(this) as Array;

        object LimbBone(int slot)
        {
            Array bones = LimbBones;
            int at = bones == null ? -1 : slot + (bones.Length > 3 ? 1 : 0);
            return at >= 0 && at < bones.Length ? bones.GetValue(at) : null;
        }

        void SetLimbBone(int slot, object bone)
        {
            Array bones = LimbBones;
            int at = bones == null ? -1 : slot + (bones.Length > 3 ? 1 : 0);
            if (at >= 0 && at < bones.Length)
            {
                bones.SetValue(bone, at);
            }
        }
    }
}
