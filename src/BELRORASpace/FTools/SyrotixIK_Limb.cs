using UnityEngine;
using System.Runtime.CompilerServices;

namespace BELRORASpace.FTools
{
    /// <summary>
    /// Core IK processor for simple 3-Bone limb system
    /// </summary>
    [System.Serializable]
    public partial class SyrotixIK_Limb : FIK_ProcessorBase<SyrotixIK_Limb.IKBone>
    {
        #region General settings

        [System.NonSerialized]
        /// <summary>
        /// Array of bones used for IK processing, array should have 3 bone values inside for correct work
        /// </summary>
        [Tooltip("3-Bones limb array")] public IKBone[] IKBones;

        [Space(4f)]
        /// <summary>
        /// How much goal position should be apply blend
        /// </summary>
        [Tooltip("Blend value for goal position")]
        [Range(0f, 1f)] public float IKPositionWeight = 0f;

        /// <summary>
        /// Preferable goal rotation weight
        /// </summary>
        [Tooltip("Blend value for end bone rotation")]
        [Range(0f, 1f)] public float FootRotationWeight = 0f;

        /// <summary>
        /// Algorithm to define flex normal (where pole vector should be) - for different FIK_Processors
        /// </summary>
        [Tooltip("Flex style algorithm for different limbs")]
        public FIK_HintMode AutoHintMode = FIK_HintMode.Default;

        #endregion

        #region Setup for rotation processing

        /// <summary>
        /// Normal of elbow defined in goal space, for correct simulating neighbour bone
        /// </summary>
        public Vector3 targetElbowNormal;

        /// <summary>
        /// Pre-animator rotation of end bone
        /// </summary>
        public Quaternion lateEndBoneRotation;
        /// <summary>
        /// Pre-animator rotation of end bone
        /// </summary>
        public Quaternion postIKAnimatorEndBoneRot;

        /// <summary>
        /// Offset adjustement for hints
        /// </summary>
        public Vector3 ExtraHintAdjustementOffset;
        public bool InverseHint = false;

        public Quaternion endBoneMapping;
        public float endBoneMappingWeight;

        /// <summary>
        /// Rotation adjustement if end bone does not have rotation as goal, rotation direction for animations should be equal
        /// </summary>
        public Quaternion EndBoneMapping
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return endBoneMapping; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { endBoneMapping = value; UseEndBoneMapping = true; }
        }
        [System.NonSerialized]
        public float FeetStretchWeight = 0f;

        [System.NonSerialized]
        public float FeetStretchSensitivity = 65f;

        [System.NonSerialized]
        /// <summary>
        /// Feet stretch limit before simulating feet on toes
        /// </summary>
        public float FeetStretchLimit = 1.0001f;

        [System.NonSerialized]
        /// <summary>
        /// Feet stretch for faster fading (helpful for not humanoid purpose)
        /// </summary>
        public float FeetFadeQuicker = 0.8f;

        [System.NonSerialized] public bool disableFeet = false;
        public float maxFeetAngle = 12f;
        public float maxFeetAngleFactor = 50f;

        /// <summary>
        /// If limb has feet setup, here is a vector from ankle to bottom point of the feet
        /// </summary>
        public Vector3 ankleToFeet = Vector3.forward;

        /// <summary>
        /// If feet setup used this is ankle pivot
        /// </summary>
        public Transform ankleParent = null;

        /// <summary>
        /// If feet setup used this is ankle IK-Bone reference
        /// </summary>
        public IKBone ankleIKBone = null;

        /// <summary>
        /// Even parent transform is not direct look method for humanoids to determine left and right for slective behaviour
        /// </summary>
        [System.NonSerialized] public Animator HumanoidAnimator = null;

        /// <summary>
        /// Left or Right? Setup in running animator calibration process
        /// </summary>
        [System.NonSerialized] public bool IsRight = false;
        public bool everyIsChild = false;
        public bool hasFeet = false;
        public bool hasRoot = false;
        [HideInInspector] [Range(0f, 1f)] public float ManualHintPositionWeight = 0f;
        [HideInInspector] public Vector3 IKManualHintPosition;
        #endregion

        [System.NonSerialized] public bool UseEndBoneMapping = false;

        public float internalRotationWeightMul = 1f;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Update()
        {
            if( !doNotUpdate ) 
            if (CompiledWeight > 0f)
            {
                if (AutoHintMode == FIK_HintMode.Default)
                {
                    if (!hasHintTransform)
                    {
                        Vector3 compiled = ManualHintPositionWeight == 0 ? GetAutomaticFlexNormal() : Vector3.Lerp(GetAutomaticFlexNormal(), IKManualHintPosition, ManualHintPositionWeight);
                        compiled = MiddleIKBone.Transform.position + compiled * 0.5f;

                        targetFlexNormal = compiled;
                    }
                }
            }

            targetElbowNormal = CalculateElbowNormalToPosition(MiddleIKBone.Transform.position);
            RefreshScaleReference();
          
            base.Update();
        }

        /// <summary>
        /// Do not use manually
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 GetAutomaticFlexNormal()
        {
            if (!hasHintTransform)
            {
                if (AutoHintMode == FIK_HintMode.UnityHumanoidIK)
                {
                    if (IsRight) return Root.forward - Root.up;
                    else
                        return Root.forward + Root.up;
                }
                else
                    return GetDefaultFlexNormal();
            }

            return Vector3.zero;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDrawGizmos()
        {
#if UNITY_EDITOR
            if (UnityEditor.Selection.activeGameObject == flexNormalHandler.gameObject)
            {
                Gizmos.DrawLine(targetFlexNormal, middle.position);
                Gizmos.DrawLine(targetFlexNormal, end.position);
            }
#endif
        }

        /// <summary>
        /// Access to left or right foot, if not feets setup return limb end bone
        /// </summary>
        public IKBone FeetIKBone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (ankleIKBone != null) return ankleIKBone;
                if (EndIKBone.Transform.childCount > 0)
                {
                    foreach (IKBone b in IKBones)
                        if (b.Transform == EndIKBone.Transform.GetChild(0)) return b;
                }

                return EndIKBone;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetRootReference(Transform mainParentTransform)
        {
            if (Root != mainParentTransform) _root = mainParentTransform;

            if (hasHintTransform)
            {
                unnormalizedFlexNormal = Quaternion.Inverse(Root.rotation) * (targetFlexNormal - Root.position);
            }

            IKBone[] bs = IKBones.Clone() as IKBone[];
            Transform t = start.Transform;

            for (int i = 0; i < IKBones.Length; i++)
            {
                if (hasRoot)
                    if (t == Root)
                    {
                        if (bs.Length == 3)
                            bs = new IKBone[2] { bs[1], bs[2] };
                        if (bs.Length == 4)
                            bs = new IKBone[3] { bs[1], bs[2], bs[3] };
                        break;
                    }
                t = t.parent;
            }

            IKBones = bs;

            // Moving start bone parent from root to the foot root
            if (hasRoot)
            {
                if (start.Transform != Root)
                {
                    if (start.Transform)
                        if (start.Transform.parent)
                            if (start.Transform.parent.parent == Root)
                            {
                                start.transform.parent = Root;
                            }
                }
            }
        }


        #region Scale Reference

        public float ScaleReference
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ikScaleReference; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ikScaleReference = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshLength()
        {
            RefreshScaleReference();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshScaleReference()
        {
            ScaleReference = Vector3.Distance(StartIKBone.Transform.position, EndIKBone.Transform.position);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetCurrentLegToAnkleLength()
        {
            return Vector3.Distance(Root.position, end.position);
        }

        /// <summary>
        /// Calculating stretch value at target position
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetStretchValue(Vector3 targetPos)
        {
            if (FeetStretchSensitivity == 0f) return 0f;
            if (FeetStretchLimit < 1f) return 0f;

            if (FeetStretchLimit == 1f) return Vector3.Distance(Root.position, targetPos) - (totalBonesLength);
            return (Vector3.Distance(Root.position, targetPos) - (totalBonesLength - BonesLengthOffset)) / BonesLengthOffset;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 GetNotStretchedPositionTowards(Vector3 targetPos, float maxStretch)
        {
            return Root.position + (targetPos - Root.position).normalized * Mathf.Min(maxStretch, (end.position - Root.position).magnitude) * abcIKPositionWeight;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyMaxStretchingPreprocessing(float maxStretch, float allowIKRotationFadeout = 2f)
        {
            if (FeetStretchLimit < 1f) FeetStretchSensitivity = 0f;

            float stretchValue = GetStretchValue(targetPosition);

            if (stretchValue > 0f)
            {
                FeetStretchWeight = Mathf.Clamp01((stretchValue * FeetStretchSensitivity) - FeetFadeQuicker);

                if (FeetStretchLimit <= 1f) // Running in fixed way
                {
                    if (CompiledWeight > 0f)
                    {
                        float maxFixInCompiled = Mathf.Clamp01(CompiledWeight * 15f);
                        targetPosition = Vector3.LerpUnclamped(targetPosition, GetNotStretchedPositionTowards(targetPosition, maxStretch), maxFixInCompiled);
                    }
                }

                if (rotationHandler == null)
                {
                    footRotationSetup = Mathf.Lerp(1f, 0.2f, Mathf.Clamp01(stretchValue - allowIKRotationFadeout));
                }
            }
        }

        #endregion


        #region Custom Feet processing

        /// <summary>
        /// Direct call limb algorithm to process feet
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrepareFeet()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OffsetHeel(float heelRot, float feetCompensate = 1f)
        {
            if (ankleIKBone == null) { Debug.LogWarning("Ankle bone not setup!"); return; }

            Quaternion preLocal = ankleIKBone.Transform.localRotation;
            Quaternion animatedLocalRotation = Quaternion.Inverse(ankleIKBone.fixedDefLocalRotation) * ankleIKBone.PreIKAnimatorRotation;
            Quaternion preRot = (Quaternion.AngleAxis(heelRot * (1 - feetCompensate), ankleIKBone.Transform.up) * animatedLocalRotation);

            Vector3 anklePosition = preRot * ankleIKBone.directionProportionVector +
                (ankleIKBone.GoalPos + ankleIKBone.TargetRotation * ankleToFeet);

            ankleIKBone.Transform.rotation = preRot;
            if (FeetIKBone.ParentRotation != Quaternion.identity)
                ankleIKBone.Transform.localRotation = IKBone.RotationToLocal(ankleIKBone.Transform.parent.rotation, ankleIKBone.Transform.rotation); // World rotation, as RotationToLocal expects

            ankleIKBone.Transform.position = Vector3.Lerp(ankleIKBone.Transform.position, anklePosition, Mathf.Clamp01(heelRot));
        }

        #endregion


        #region Edit Methods

        /// <summary>
        /// Access to limb first bone
        /// </summary>
        public Transform Root { get { return _root; } set { _root = value; } }

        /// <summary>
        /// Access to limb first bone
        /// </summary>
        public IKBone StartIKBone { get { return start; } }

        /// <summary>
        /// Access to limb middle bone
        /// </summary>
        public IKBone MiddleIKBone { get { return middle; } }

        /// <summary>
        /// Access to limb end bone
        /// </summary>
        public IKBone EndIKBone { get { return end; } }

        public IKBone EndParentIKBone { get { if (IKBones.Length > 3) return IKBones[3]; else return IKBones[2]; } set { if (IKBones.Length > 3) end = value; } }

        /// <summary>
        /// Get access to any limb bone
        /// </summary>
        /// <param name="index">0 - Root, 1 - Start, 2 - Mid, 3 - End, (0 index to bones count)</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IKBone GetBone(int index)
        {
            if (IKBones == null) return null;
            if (index < 0) return null;

            if (IKBones.Length <= 3)
            {
                switch (index)
                {
                    case 0: return null;
                    case 1: return IKBones[0];
                    case 2: return IKBones[1];
                    case 3: return IKBones[2];
                }
            }
            else
            {
                switch (index)
                {
                    case 0: return IKBones[0];
                    case 1: return IKBones[1];
                    case 2: return IKBones[2];
                    case 3: return IKBones[3];
                }
            }

            return null;
        }

        public int BonesCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (IKBones == null) return 0;

                if (IKBones.Length <= 3)
                    return 3;
                return IKBones.Length;
            }
        }

        /// <summary>
        /// If limb bones are not setup, use this method to automatically gather processing transforms
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(Transform root)
        {
            if (_pelvis == null) _pelvis = start.Transform.parent; // Start without hint needs middle bone parent
            if (Root == null) _root = _pelvis; // Making parent as root also

            {
                IKBone rootBone = new IKBone();
                rootBone.transform = _root;
                hasRoot = true;

                if (IKBones != null && IKBones.Length > 4)
                    IKBones = new IKBone[] { rootBone, start, middle, end, IKBones[4] };
                else
                    IKBones = new IKBone[] { rootBone, start, middle, end };
            }

            if (ParentReference() == null)
            {
                Debug.LogWarning("[SyrotixIK] IK Bone " + Root.name + " must be a side object for not animated parent!");
            }
            else
            {
                tempParent = ParentReference().parent;
                SetInitialWorldPosition(ParentReference().position);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBones(Transform startBone, Transform midBone, Transform endBone)
        {
            IKBone rootBone = new IKBone();
            rootBone.transform = startBone.parent;
            IKBones = new IKBone[] { rootBone, new IKBone(), new IKBone(), new IKBone() };
            IKBones[1].transform = startBone;
            IKBones[2].transform = midBone;
            IKBones[3].transform = endBone;
            Init(Root);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLegWithFeet(Transform startBone, Transform midBone, Transform endBone, Transform feet)
        {
            IKBone rootBone = new IKBone();
            rootBone.transform = startBone.parent;
            IKBones = new IKBone[] { rootBone, new IKBone(), new IKBone(), new IKBone(), new IKBone() };
            IKBones[1].transform = startBone;
            IKBones[2].transform = midBone;
            IKBones[3].transform = endBone;
            IKBones[4].transform = feet;
            Init(Root);
        }

        /// <summary>
        /// Simple version limb setup for small third arms or tails etc
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBones(Transform startBone, Transform endBone)
        {
            IKBone rootBone = new IKBone();
            rootBone.transform = startBone.parent;
            IKBones = new IKBone[] { rootBone, new IKBone(), new IKBone() };
            IKBones[1].transform = startBone;
            IKBones[2].transform = endBone;
            Init(Root);
        }

        /// <summary>
        /// Managing bones orientations for processing with rotations
        /// Should be called after each change made in bones lengths
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Refresh()
        {
            if (ParentReference() == null)
            {
                Debug.LogWarning("[SyrotixIK] IK Bone " + Root.name + " must be a side object for not animated parent!");
            }
            else
            {
                if (hasHintTransform)
                    unnormalizedFlexNormal = Quaternion.Inverse(Root.rotation) * (targetFlexNormal - Root.position); // Same as in IK calculations

                Vector3 directionVector = end.Transform.position - middle.Transform.position;

                // Init takes the child's position, not a direction
                IKBones[3].Init(Root, end.Transform.position + directionVector, AutoHintMode == FIK_HintMode.EndForward ? end.Transform.forward : Vector3.zero);

                if (AutoHintMode == FIK_HintMode.OnGoal)
                {
                    IKBones[2].Init(Root, IKBones[3].position, directionVector);
                    IKBones[1].Init(Root, IKBones[2].position, directionVector);
                }
                else
                if (AutoHintMode == FIK_HintMode.Leg)
                {
                    IKBones[2].Init(Root, ankleIKBone.srcPosition, defaultFlexNormal);
                    IKBones[1].Init(Root, IKBones[2].position, defaultFlexNormal);
                }
                else
                {
                    IKBones[2].Init(Root, IKBones[3].position, defaultFlexNormal);
                    IKBones[1].Init(Root, IKBones[2].position,
                        AutoHintMode == FIK_HintMode.MiddleForward ? middle.Transform.forward :
                        AutoHintMode == FIK_HintMode.MiddleBack ? -middle.Transform.forward : defaultFlexNormal);
                }

                EndBoneRotation();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EndBoneRotation()
        {
            if (AutoHintMode != FIK_HintMode.EndForward)
            {
                end.targetToLocalSpace = Quaternion.Inverse(Root.rotation) * EndIKBone.ParentRotation;

                if (everyIsChild)
                    end.targetToLocalSpace = Quaternion.identity;
            }
        }

        /// <summary>
        /// Calculate automatic values to running ik highest poosibilities
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PreCalibrate()
        {
            RefreshScaleReference();
            RefreshAnimatorCoords();

            if (IKBones.Length > 4)
            {
                if (FeetStretchLimit == 1f)
                {
                    hasFeet = true;
                    ankleIKBone = IKBones[4];
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshAnimatorCoords()
        {
            if (HumanoidAnimator != null)
            {
                Vector3 coordGetter1 = HumanoidAnimator.GetBoneTransform(HumanBodyBones.LeftUpperLeg).position;
                Vector3 coordGetter2 = HumanoidAnimator.GetBoneTransform(HumanBodyBones.RightUpperLeg).position;
                IsRight = !((Root.position - coordGetter1).magnitude < (Root.position - coordGetter2).magnitude);
            }
        }

        #endregion

        #region Flex Calculations


        /// <summary>
        /// Estimation of flex normal value depending on ik behaviours and parent reference object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 GetDefaultFlexNormal()
        {
            if (hasHintTransform) return targetFlexNormal - Root.position;
            else return OrientHint * defaultFlexNormal;
        }

        /// <summary>
        /// Calculation for elbow normal for neighbour bones simulation
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 CalculateElbowNormalToPosition(Vector3 targetElbowPos)
        {
            return Vector3.Cross((targetElbowPos - Root.position), targetHandlePositionNormalized - Root.position);
        }

        /// <summary>
        /// Refreshing of default flex normal for limb, should be called when change limb position reference is made
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshDefaultFlexNormal()
        {
            defaultFlexNormal = GetOrientationDirection(handler.GoalPos, middle.Transform.position - Root.position);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 GetOrientationDirection(Vector3 ikPosition, Vector3 orientationNormal)
        {
            Vector3 direction = ikPosition - Root.position;
            Vector3 cross = Vector3.Cross(direction.normalized, orientationNormal);
            return Vector3.Cross(direction, cross);
        }

        #endregion

        public enum FIK_HintMode
        {
            Default = 0,
            MiddleForward = 1,
            MiddleBack = 2,
            OnGoal = 3,
            EndForward = 4,
            Leg = 5,
            UnityHumanoidIK = 6
        }
    }
}
