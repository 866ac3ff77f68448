// Stand-in for the package's FIK_ProcessorBase: an IK processor over a limb's start, middle and end bones that bends the limb toward its target on each update.
using System;
using UnityEngine;

namespace BELRORASpace.FTools
{
    [Serializable]
    public abstract class FIK_ProcessorBase<TBone> where TBone : FIK_IKBoneBase
    {
        Vector3 initialWorldPosition;

        public bool doNotUpdate;
        public float CompiledWeight = 1f;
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

        public abstract TBone start { get; }

        public abstract TBone middle { get; }

        public abstract TBone end { get; set; }

        public Quaternion OrientHint => _root != null ? _root.rotation : Quaternion.identity;

        public Vector3 targetHandlePositionNormalized => _root == null ? targetPosition : _root.position + (targetPosition - _root.position).normalized * totalBonesLength;

        public abstract void Init(Transform root);

        public abstract void PreCalibrate();

        public virtual void Update()
        {
            handler.GoalPos = targetPosition;
            Vector3 origin = start.position;
            float upper = Vector3.Distance(origin, middle.position);
            float lower = Vector3.Distance(middle.position, end.position);
            totalBonesLength = upper + lower;
            abcIKPositionWeight = doNotUpdate ? 0f : Mathf.Clamp01(CompiledWeight);
            if (abcIKPositionWeight <= 0f || upper <= 0f || lower <= 0f)
            {
                return;
            }
            Vector3 toGoal = Vector3.Lerp(end.position, targetPosition, abcIKPositionWeight) - origin;
            Vector3 axis = (toGoal == Vector3.zero ? end.position - origin : toGoal).normalized;
            float reach = Mathf.Clamp(toGoal.magnitude, Mathf.Max(Mathf.Abs(upper - lower), 0.0001f), totalBonesLength);
            Vector3 bend = Across(targetFlexNormal - origin, axis);
            if (bend == Vector3.zero)
            {
                bend = Across(middle.position - origin, axis);
            }
            if (bend == Vector3.zero)
            {
                bend = Across(Mathf.Abs(axis.y) < 0.9f ? Vector3.up : Vector3.forward, axis);
            }
            float along = (upper * upper - lower * lower + reach * reach) / (2f * reach);
            Aim(start, middle.position, origin + axis * along + bend.normalized * Mathf.Sqrt(Mathf.Max(0f, upper * upper - along * along)));
            Aim(middle, end.position, origin + axis * reach);
        }

        public Transform ParentReference() => _pelvis != null ? _pelvis : _root;

        public void SetInitialWorldPosition(Vector3 position)
        {
            initialWorldPosition = position;
        }

        static Vector3 Across(Vector3 direction, Vector3 axis) => direction - axis * Vector3.Dot(direction, axis);

        static void Aim(TBone bone, Vector3 from, Vector3 to)
        {
            Vector3 turn = Vector3.Cross(from - bone.position, to - bone.position);
            if (turn.sqrMagnitude > 1e-12f)
            {
                bone.Transform.rotation = Quaternion.AngleAxis(Vector3.Angle(from - bone.position, to - bone.position), turn) * bone.Transform.rotation;
            }
        }
    }
}
