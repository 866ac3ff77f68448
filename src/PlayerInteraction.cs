/*
 * Holds the player's interaction state: range settings, the take-resource mode and box bounds,
 * streak timing, the current interactable and machine targets, and the last inspected machines.
 * Start registers this instance on Player.instance, and OnEnable resets the last-inspected
 * references to the Null sentinel. Each LateUpdate in player context refreshes the UI and, while a
 * networked session is active, turns off outlines on interactables in its parents once the cursor
 * is locked. The capability properties compare the runtime type of targetInteractable with the
 * types of the interactables, placeablesAndBlueprints, takeables and placeables values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public partial class PlayerInteraction : MonoBehaviour
{
    /// <summary>
    /// Of these modes, only MachineMultiCollect makes usingTakeResourcesBox true.
    /// </summary>
    public enum TakeResourceMode
    {
        None,
        MachineMultiCollect,
        FrobbableMultiGather
    }

    [SerializeField] public float _interactionRange;
    [SerializeField] [Space(10f)] public GameObject takeResourcesBox;
    [SerializeField] public float takeResourcesRange;
    [SerializeField] public LayerMask defaultMask;
    [SerializeField] public LayerMask buildableMask;

    public TakeResourceMode currentTakeResourceMode;
    [System.NonSerialized]
    public bool wasUsingTakeResourcesBox = false;

    public Vector3 takeResourcesBoxOrigin;
    public GenericMachineInstanceRef takeResourcesBoxOriginGridObj;
    public Bounds _takeResourcesBounds;
    public List<IMachineInstanceRef> targetTakeResourceSources;

    public ResourceInfo lastResourceTypeTaken;
    [System.NonSerialized]
    public int resourcesTakenStreak = 0;
    public float lastTimeResourceTaken;
    public const float STREAK_DURATION = 1.0f;
    public float lastTimeFrobbableTaken;
    public const float MULTI_GATHER_COOLDOWN_TIME = 0.25f;

    public IInteractable targetInteractable;
    [System.NonSerialized]
    public GenericMachineInstanceRef targetResourceTakeable;
    public GenericMachineInstanceRef targetMachineRef;
    public Collider _targetMachineCollider;
    public GenericMachineInstanceRef lastInspectedMachineRef;
    public GenericMachineInstanceRef lastInspectedPowerableMachineRef;
    public Transform DEBUG_testHitObj;

    public float interactionRange { get { return _interactionRange; } }
    public bool usingTakeResourcesBox { get { return currentTakeResourceMode == TakeResourceMode.MachineMultiCollect; } }
    public Bounds takeResourcesBounds { get { return _takeResourcesBounds; } }
    public GenericMachineInstanceRef TargetMachineRef { get { return targetMachineRef; } }
    
    // types are inclusive
    public bool canChangeVariantsOfInteractable
    {
        get
        {
            // True when targetInteractable's type equals or derives from the type of
            // interactables; targetInteractable must be non-null because GetType is called on it.
            return interactables
                .GetType()
                .IsAssignableFrom(targetInteractable.GetType());
        }
    }
    public bool canRotateInteractable { get { return placeablesAndBlueprints.GetType().IsAssignableFrom(targetInteractable.GetType()); } }

    public bool canTakeResources { get { return takeables.GetType().IsAssignableFrom(targetInteractable.GetType()); } }
    public bool canEnterEraseMode { get { return placeables.GetType().IsAssignableFrom(targetInteractable.GetType()); } }

    public bool cancelTakeResources;

    public bool _didStartTakeResourcesAction = false;

    public const string TOK_INTERACT = "Interact";
    public const string TOK_INSPECT = "Inspect";
    public const string TOK_GATHER = "Gather";
    public const string TOK_PICKUP = "Pickup";
    public const string TOK_DETONATE = "Detonate";

    public bool hasOutlineOn;

    /// <summary>
    /// Returns lastInspectedPowerableMachineRef whether or not the builder is placing a machine or
    /// blueprint.
    /// </summary>
    public GenericMachineInstanceRef GetLastInspectedPowerableMachine()
    {
        // dun' have any machines in hand!
        if (Player.instance.builder.machineBeingPlaced == null && Player.instance.builder.blueprintBeingPlaced == null) return lastInspectedPowerableMachineRef;

        // use case: we're building a power supply, and we want to treat the last power consuming machine seen as the one this power supply would supply.
        return lastInspectedPowerableMachineRef;
    }

    public void OnEnable()
    {
        // this way, we always have an updated values
        lastInspectedMachineRef = GenericMachineInstanceRef.Null;
        // The Null sentinel rather than null, because these references are compared against
        // GenericMachineInstanceRef.Null.
        lastInspectedPowerableMachineRef = GenericMachineInstanceRef.Null;
    }

    public void Start()
    {
        // Code reaching this component through Player.instance.interaction finds it only after
        // this Start has run.
        Player.instance.interaction = this;
    }

    public void LateUpdate()
    {
        if (!MenuSystem.isPlayerContext) // prevent player inspection while in the menu
            return;

        UpdateUI();

        // Applies only while a Mirror server or client is running.
        if (Mirror.NetworkServer.active || Mirror.NetworkClient.active)
        {
            if (hasOutlineOn)
            {
                if (Cursor.lockState == CursorLockMode.Locked)
                {
                    // The flag is cleared before outlines are turned off on every IInteractable
                    // found in this object's parents.
                    hasOutlineOn = false;
                    foreach (IInteractable host in this.GetAllInterfaceInParents<IInteractable>())
                        TurnOffOutline(host);
                }
            }
        }
    }
}
