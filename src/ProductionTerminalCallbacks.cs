/*
 * Drives a production terminal's scene object. Update keeps calling Init until the instance
 * reference is valid. Init copies the instance and spawns a resource receiver at each receiver
 * position that borders another machine, recording null for the rest. After that, each Update
 * moves the copied instance's energy toward a target and derives its state, toggles tier objects,
 * and shows hover text on the receiver matching the tier. Interact flips isActive on both this
 * component and the cached copy.
 */
using Mirror;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Rendering;
using static PlayerHandler;

public partial class ProductionTerminalCallbacks : MonoBehaviour, IInteractable
{
    public ProdTerminalConfig prodTerminalConfig;
    [SerializeField]
    public List<GameObjectArray> unlockLevelToggleObjects;
    [SerializeField]
    public List<MainReceiver> receivers;

    // Internal: store resolved instance for the displayed machine reference
    public bool _hasInit = false;
    public MachineInstanceRef<ProductionTerminalInstance> instRef;
    /// <summary>
    /// Filled by Init from instRef and then updated every frame by UpdateTerminalState.
    /// </summary>
    public ProductionTerminalInstance cachedInstance;
    /// <summary>
    /// Tier number recorded at the end of Init.
    /// </summary>
    public int _prevUpgradeLevel;

    // IInteractable
    public GenericMachineInstanceRef myMachineRef => GetSafeVisualInstMachineRef();
    public string interactButtonPromptOverride => default;
    public bool interactable => myMachineRef.isValid && IsInteractable(myMachineRef);
    public bool showHudPrompt => myDef.ShowInteractHudPrompt();
    public void Interact()
    {
        // The flag on this component drives the energy target; the cached copy is kept matching.
        isActive = !isActive;
        cachedInstance.isActive = isActive;
    }

    Transform IInteractable.transform => transform;


    public void Start()
    {
        instRef = GetCachedInstListRef();
        // Both info boxes start hidden when present.
        var locked = faultBox;
        if (locked != null)
            locked.gameObject.SetActive(false);
        var unlock = unlockInfoBox;
        if (unlock != null)
            unlock.gameObject.SetActive(false);
    }

    public void Update()
    {
        // Init keeps retrying every frame until it finds a valid instance.
        if (!_hasInit)
            Init();
        else
            UpdateTerminalState(ref cachedInstance, out _);
    }

    public void Init()
    {
        // Resolve for current display list and structure index
        instRef = GetCachedInstListRef();

        // Cleared so a repeated Init does not add a second set of receivers.
        receivers.Clear();

        if (instRef.isValid)
        {
            cachedInstance = instRef.Get();

            bool foundValidNearbyMachines;
            foreach (var pos in ReceiverPositionsRelative(myDef.myGridLayout))
            {
                // A position counts when any neighbour cell, including the middle descriptors,
                // holds a valid machine other than this terminal.
                foundValidNearbyMachines = false;
                Vector3Int searchPos = ((Vector3Int)cachedInstance.gridInfo.originGridCoord) + pos;
                foreach (var neighborMachine in (GridTools.DirFromSearchIndices(ref cachedInstance.gridInfo.length) as IEnumerable<GridTools.MachineGridUnitDescriptor>).Concat(GridTools.MachineGridUnitDescriptor.middleDescriptorArray))
                {
                    // This local hides the instRef field inside the loop.
                    var instRef = BuildController.GetMachineInstanceRef(searchPos + neighborMachine.packedGridDir);
                    if (BuildController.IsValidMachine(instRef) && !instRef.IsRefSameAs(myMachineRef))
                    {
                        foundValidNearbyMachines = true;
                        break;
                    }
                }

                if (!foundValidNearbyMachines)
                {
                    // A null entry keeps list indices matched to receiver positions;
                    // UpdateTerminalState skips nulls.
                    receivers.Add(null);
                }
                else
                {
                    var obj = InstantiatePlacementPrefab(prodTerminalConfig.myResourceReceiver);
                    var unit = obj.GetComponent<MainReceiver>();
                    // A spawned object without MainReceiver is not added to the list.
                    if (unit != null)
                    {
                        unit.ProductionTerminalCallbacksRef = this;
                        unit.limitPerResource = myDef.receiverLimitPerResource;
                        // Placed at the grid position derived from the terminal's origin, axis and
                        // layout size, raised by receiverHeightOffset, and rotated with the grid.
                        obj.transform.SetPositionAndRotation(MathTools.FromInts(GridTools.GetTransformPosFromOriginIntsSpecified(pos + ((Vector3Int)cachedInstance.gridInfo.originGridCoord), cachedInstance.gridInfo.GridRightAxis(), cachedInstance.gridInfo.GridRotation, myDef.myGridLayout.size.x, myDef.myGridLayout.size.y) + new Vector3(0, myDef.receiverHeightOffset, 0)), MathTools.FromInts(GridTools.MakeRotationQuaternionFromOrigin(cachedInstance.gridInfo.GridRotation, cachedInstance.gridInfo.GridRightAxis(), 0)));
                        unit.ResolveInstantiation(this);
                        unit.ResolveMySize();
                        // Lifted by the size ResolveMySize just worked out, so that call must come
                        // first.
                        obj.transform.localPosition += unit.myResSize * new Vector3(0, 1, 0);
                        receivers.Add(unit);
                    }
                }
            }

            UpdateTerminalState(ref cachedInstance, out _);
            _prevUpgradeLevel = cachedInstance.myTierNum;

            _hasInit = true;
        }
    }

    public void UpdateTerminalState(ref ProductionTerminalInstance inst, out bool earlyOut)
    {

        earlyOut = false;

        // Expected squared state must fit within capacity
        var desiredEnergy = inst.energy;
        if (isActive)
        {
            // While active the target is full capacity.
            desiredEnergy = myDef.energyCapacity;
        }
        // When inactive, the energy target is state squared, capped at capacity. For example, state 30 targets
        // 900 energy.
        var stateSquared = inst.state * inst.state;
        if (!isActive && (desiredEnergy < stateSquared || desiredEnergy > stateSquared))
        {
            desiredEnergy = Mathf.Min(myDef.energyCapacity, stateSquared);
        }
        // Moves at most chargeRate times frame time. Example: energy 0, target 900, rate 5 and
        // 0.02 s give 0.1.
        var finalEnergy = Mathf.MoveTowards(inst.energy, desiredEnergy, myDef.energyChargeRate * Time.deltaTime);

        inst.energy = finalEnergy;
        // State follows the square root of energy, rounded. Example: 900 gives 30 and 1000 gives
        // 32.
        inst.state = Mathf.RoundToInt(Mathf.Sqrt(finalEnergy));

        for (int lvl = 0; lvl < unlockLevelToggleObjects.Count; lvl++)
        {
            // Groups are numbered from 1, and only the group whose number equals the tier number
            // is active.
            SetGroupActive(lvl + 1, lvl + 1 == inst.myTierNum, true);
        }

        for (int lvl = 0; lvl < receivers.Count; lvl++)
        {
            if (receivers[lvl] != null)
            {
                // Receiver list order doubles as tier order, so only the receiver at index tier
                // minus 1 shows its hover text.
                receivers[lvl].showHoverDescriptor = lvl + 1 == inst.myTierNum;
            }
        }
    }

    [System.Serializable]
    public class GameObjectArray
    {
        public GameObject[] group;
        /// <summary>
        /// Read-only indexer into group; out-of-range indices are not guarded.
        /// </summary>
        public GameObject this[int index]
        {
            get => group[index];

        }
    }
}
