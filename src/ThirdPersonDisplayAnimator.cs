/*
 * Drives the third-person display of a player character: the animator, the equipped tool models,
 * look and leaning IK settings, hoverpack flames, grounding state and collider scaling.
 * SetEquippedTool hands the equipped resource to each tool so that only the matching model shows,
 * and legHeight derives the leg length from the humanoid behind the animator's main controller.
 */
using System;
using System.Collections.Generic;
using BELRORASpace;
using BELRORASpace.BonesStimulation;
using BELRORASpace.FLook;
using UnityEngine;

public partial class ThirdPersonDisplayAnimator : MonoBehaviour
{
    public Animator anim;
    public CapsuleCollider capsuleCollider;
    [Space(10f)]
    public ParticleSystem hoverpackFlames;
    /// <summary>
    /// Runtime-only state, kept out of scene and prefab data.
    /// </summary>
    [NonSerialized]
    public bool hoverpackFlamesOn;
    public AnimatorOverrideController defaultController;
    [Space(10f)]
    public ThirdPersonTool pickaxe;
    public ThirdPersonMOLE mole;
    public ThirdPersonTool scanner;
    public ThirdPersonTool omniseeker;
    public ThirdPersonTool sparks;
    public ThirdPersonTool paladin;
    public ThirdPersonTool lasergun;
    [Space(10f)]
    public List<BonesStimulator> armBoneStimulators;
    public BonesStimulator spineBoneStimulator;
    public FLookAnimator lookIK;
    public LeaningAnimator leaningIK;
    /// <summary>
    /// Default look-IK weights; each ThirdPersonTool carries its own look angle range and head and
    /// spine amounts of the same shape.
    /// </summary>
    public float lookIKArmCompensation = 0.15f;
    public Vector2 lookIKAngleRange = new Vector2(90f, 90f);
    public float lookIKHeadAmount = 1f;
    public float lookIKSpineAmount = 0.5f;
    public float lookIKSpine2Amount = 0.5f;
    public float lookIKSpine3Amount = 0.5f;
    public float lookIKAngleMin_SD = 175f;
    public float lookIKAngleMax_SD = 5f;
    public float lookIKHeadAmount_SD = 3f;
    public float lookIKSpineAmount_SD = 2f;
    public float lookIKSpine2Amount_SD = 2f;
    public float lookIKSpine3Amount_SD = 2f;
    public Transform head;
    public Transform neck;
    public BonesStimulator ragdollStimulator;
    public float nameHeightNormal;
    public float nameHeightBigHead;
    public float headScaleBigHead;
    public float neckScaleBigHead;
    public Vector3 lastPosition;
    public bool isGrounded;
    public bool isJumping;
    public Vector3 lastVelocity;
    public float lastSpeed1;
    public float lastSpeed2;
    public float lastSpeed3;
    public float lastAvgSpeed;
    public float lastYawAngle;
    public float lastYawAngleDiff;
    public float yawLerpSpeed = 0.3f;
    public float dotProductThreshold = 0.8f;
    public bool usingArmStimulation = false;
    public bool usingAimFollow = false;
    public float m_AngleDiff;
    public bool m_PreviouslyGrounded;
    public bool ridingBelt;
    public bool appliedBigHead;
    public bool appliedRagdoll;
    public Vector3 expectedBeltVelocity;
    [SerializeField]
    public List<Transform> snapToGroundSources;
    [SerializeField]
    public List<Transform> inclineRaycastSources;
    public int standingOnLayer = 0;
    public float legRadius = 0.16f;
    /// <summary>
    /// Raw leg height; legHeight passes it through the humanoid's LegHeight instead of returning it
    /// directly.
    /// </summary>
    [SerializeField]
    public float _legHeight = 0.5f;
    [SerializeField]
    public float groundSnapping = 1f;
    [SerializeField]
    public LayerMask groundLayer;
    // List definition for positions of grounded hits.
    public List<Vector3> _groundedHitPositions = new List<Vector3>();
    public List<float> _groundedHitDistances = new List<float>();
    [Header("Collider Scaling")]
    [Tooltip("Collider sizes will lerp to this speed")]
    [SerializeField]
    public float maxSpeedToScaleTo = 5f;
    [Tooltip("Collider height scale at max player speed")]
    [SerializeField]
    public float maxColliderHeightScale = 1.5f;
    [Tooltip("Collider radius scale at max player speed")]
    [SerializeField]
    public float maxColliderRadiusScale = 1.5f;
    /// <summary>
    /// Base collider dimensions for the speed-based scaling that the tooltips above describe.
    /// </summary>
    public float colliderBaseHeight;
    public float colliderBaseRadius;

    public void OnEnable()
    {
    }

    public void OnMOLEDestruction(TerrainManipulator.Mode type, Vector3 pos)
    {
    }

    public void SetEquippedTool(EquippableResourceInfo equippedTool, Vector3 targetPos, int usageStatus)
    {
        // All six tool fields must be assigned, because a null entry throws here. The MOLE is not
        // in this set; its UpdateVisibility also takes a usage status and a target position.
        foreach (ThirdPersonTool tool in new[] { pickaxe, scanner, omniseeker, sparks, paladin, lasergun })
        {
            // Each tool shows its model only when the equipped resource is its own.
            tool.UpdateVisibility(equippedTool);
        }
    }

    public void Update()
    {
    }

    public void UpdateSillyStuff()
    {
    }

    /// <summary>
    /// Evaluated on every read, so each access repeats the humanoid lookup.
    /// </summary>
    public float legHeight => BotBehaviour.FindHumanoid(FEngineering.GetAnimatorMainController(anim)).LegHeight(_legHeight);

    /// <summary>
    /// Returns the cached isGrounded flag; nothing is measured again here.
    /// </summary>
    public bool IsGrounded() => isGrounded;

    public void CheckBeltRiding()
    {
    }

    public void UpdateColliderSize()
    {
    }
}
