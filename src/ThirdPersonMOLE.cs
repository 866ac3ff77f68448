/*
 * Third-person model of the MOLE tool, with separate effect sets for its tunnel and flatten modes,
 * gear spin tuning, and a set of usage-status codes. IsActive treats the tool as running only
 * while it is visible and its gears still turn faster than a small threshold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThirdPersonMOLE : MonoBehaviour
{
    public GameObject toolObj;
    public EquippableResourceInfo equipmentInfo;
    public AnimatorOverrideController overrideController;

    /// <summary>
    /// Gear spin tuning: one multiplier, three state speeds (idle, in use, destroying rock) and
    /// separate acceleration and deceleration rates.
    /// </summary>
    [Space(10f)]
    public float gearSpeedMultiplier = 1f;
    public float gearIdleSpeed = 1.75f;
    public float gearInUseSpeed = 10f;
    public float gearDestroyingRockSpeed = 15f;
    public float gearBaseAcceleration = 0.5f;
    public float gearBaseDeceleration = 2f;

    [Space(10f)]
    public TunnelModeFX tunnelModeFX;

    public FlattenModeFX flattenModeFX;

    [Space(10f)]
    [SerializeField]
    public List<TerrainManipulator.Gear> gears;

    public bool isVisible;
    public float currentSpeed;

    /// <summary>
    /// Usage status codes: zero is off, odd values are a mode's idle state and even nonzero values
    /// its active state, with tunnel before flatten.
    /// </summary>
    public const int USAGE_OFF = 0;
    public const int USAGE_TUNNEL_IDLE = 1;
    public const int USAGE_TUNNEL_ACTIVE = 2;
    public const int USAGE_FLATTEN_IDLE = 3;
    public const int USAGE_FLATTEN_ACTIVE = 4;

    public void PlayDestructionFX(TerrainManipulator.Mode type, Vector3 pos)
    {
    }

    public void UpdateGears(bool inUse, bool active)
    {
    }

    public void UpdateVisibility(EquippableResourceInfo equippedInfo, int usageStatus, Vector3 targetPos)
    {
    }

    /// <summary>
    /// The 0.05 threshold lets a nearly stopped gear count as inactive; for example, currentSpeed
    /// 0.04 on a visible MOLE returns false.
    /// </summary>
    public bool IsActive() => isVisible && currentSpeed > 0.05f;

    /// <summary>
    /// Serializable so the inspector can edit it inline; the NonSerialized flags below are runtime
    /// state only.
    /// </summary>
    [Serializable]
    public class TunnelModeFX
    {
        public LineRenderer beamRenderer;
        public ParticleSystem beamLoop;
        public ParticleSystem blackHoleLoop;
        public ParticleSystem blackHoleOnDestroy;
        public ParticleSystem blackHoleBuildUpLoop;
        public ParticleSystem interactElementPrefab;
        public ParticleSystem interactElement;
        public GameObject moltenTerrainEffect;
        public Transform blackHoleTarget;
        [NonSerialized]
        public bool playingIdleFX;
        [NonSerialized]
        public bool playingActiveFX;
        [NonSerialized]
        public bool initialized;

        public void Init()
        {
        }

        public void Update(bool visible, bool active, Vector3 targetPos)
        {
        }

        public void PlayDestroyFX(Vector3 pos)
        {
        }
    }

    /// <summary>
    /// Same field layout as TunnelModeFX, kept as a separate type that holds the flatten mode's own
    /// effect references.
    /// </summary>
    [Serializable]
    public class FlattenModeFX
    {
        public LineRenderer beamRenderer;
        public ParticleSystem beamLoop;
        public ParticleSystem blackHoleLoop;
        public ParticleSystem blackHoleOnDestroy;
        public ParticleSystem blackHoleBuildUpLoop;
        public ParticleSystem interactElementPrefab;
        public ParticleSystem interactElement;
        public GameObject moltenTerrainEffect;
        public Transform blackHoleTarget;
        [NonSerialized]
        public bool playingIdleFX;
        [NonSerialized]
        public bool playingActiveFX;
        [NonSerialized]
        public bool initialized;

        public void Init()
        {
        }

        public void Update(bool visible, bool active, Vector3 targetPos)
        {
        }

        public void PlayDestroyFX(Vector3 pos)
        {
        }
    }
}
