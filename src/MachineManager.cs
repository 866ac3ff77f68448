/*
 * Singleton that owns the registered machine definitions and one instance list per instance and
 * definition type pair. It keeps two maps in step through OnMachineAdded and Erase: machine id to
 * reference, and grid cell to machine id. Each frame, unless paused, Update advances every list,
 * refreshes power networks and runs due timed actions, and LateUpdate takes each list through its
 * visibility and visual phases. Saving rebuilds saveState.machines from every list, and loading
 * rebuilds each entry through the definition matching its resId.
 */
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;

public partial class MachineManager : MonoBehaviour
{
    public const int CHUNK_SIZE = 16;

    /// <summary>
    /// Set in Awake. OnDestroy clears it only while it still points at this manager, so a newer
    /// manager is not unset.
    /// </summary>
    public static MachineManager Instance;

    public List<BuilderInfo> machineDefinitions = new List<BuilderInfo>();
    public bool simulationPaused;
    public int chunkColumnsX = 64;
    public int chunkColumnsZ = 64;

    public readonly List<IMachineList> machineLists = new List<IMachineList>();
    public readonly List<BuilderInfo> registeredDefinitions = new List<BuilderInfo>();
    public readonly Dictionary<uint, GenericMachineInstanceRef> machineRefById = new Dictionary<uint, GenericMachineInstanceRef>();
    /// <summary>
    /// Every cell covered by a machine maps to that machine's id; a later add overwrites the cell's
    /// entry.
    /// </summary>
    public readonly Dictionary<Vector3Int, uint> occupiedCells = new Dictionary<Vector3Int, uint>();

    /// <summary>
    /// Starts at 1, so the counter doesn't hand out 0, which the build paths treat as no
    /// replacement. OnMachineAdded moves it past any larger id: adding id 50 sets it to 51.
    /// </summary>
    public uint nextMachineId = 1;

    public int machineLayer => LayerMask.NameToLayer("Machine");

    MachineManagerInfo _info;

    NativeArray<bool> chunkVisibility;
    VisibilityData changedIndices;

    public MachineManagerInfo info => _info ??= new MachineManagerInfo { prefab = gameObject };

    public void Awake()
    {
        // Instance is set before registration, so anything that reads MachineManager.Instance
        // during it sees this manager. Only definitions implementing IMachineDefinition are
        // registered.
        Instance = this;
        foreach (BuilderInfo definition in machineDefinitions)
        {
            if (definition is IMachineDefinition machineDefinition)
                machineDefinition.Register(this);
        }
    }

    public void Update()
    {
        if (!simulationPaused)
            SimUpdate(true, false);
    }

    public void LateUpdate()
    {
        UpdateVisuals(Time.deltaTime);
    }

    public void OnDestroy()
    {
        foreach (IMachineList list in machineLists)
            list.Dispose();
        machineLists.Clear();
        if (Instance == this)
            Instance = null;
    }

    public void SimUpdate(bool shouldElapseTime, bool isRefresh)
    {
        // Order per step: every list updates, then power networks refresh, then timed actions run,
        // with zero elapsed time when time is not elapsing.
        for (int i = 0; i < machineLists.Count; i++)
            machineLists[i].UpdateAll(shouldElapseTime, isRefresh);
        NetworkLookup.singleton.powerNetworkLookup.Refresh(this);
        SimUpdateCallTimingAction.RunDue(shouldElapseTime ? Time.deltaTime : 0f);
    }

    public void UpdateVisuals(float dt)
    {
        int chunkCount = chunkColumnsX * chunkColumnsZ;
        // When missing, or sized for a different chunk grid, the visibility array is allocated
        // with every chunk visible, and the change buffer is recreated with it.
        if (!chunkVisibility.IsCreated || chunkVisibility.Length != chunkCount)
        {
            chunkVisibility = new NativeArray<bool>(chunkCount, Allocator.Persistent);
            for (int i = 0; i < chunkCount; i++)
                chunkVisibility[i] = true;
            changedIndices = VisibilityData.Create();
        }
        // One collider buffer is shared by all lists this frame and disposed at the end.
        LocalMatrixUpdateData updateData = new LocalMatrixUpdateData { collidersToUpdate = new NativeList<LocalMatrixUpdateData.ColliderToUpdate>(0, Allocator.Persistent), localMatricesMemory = new LocalMatrixUpdateData.LocalMatrixMemory[0] };
        foreach (IMachineList list in machineLists)
        {
            // The change buffer is cleared for each list, then four phases run in order:
            // visibility, index updates, visual sync and local updates.
            changedIndices.Clear();
            list.ScheduleVisibilityCalculationJobs(chunkVisibility, chunkVisibility, chunkVisibility, ref changedIndices);
            list.ScheduleUpdateIndicesJobs(ref changedIndices);
            list.SynchronizeVisualChanges(false, false, ref changedIndices);
            list.RunLocalUpdates(dt, ref changedIndices, ref updateData);
        }
        updateData.collidersToUpdate.Dispose();
    }

    #region REGISTRATION

    public void RegisterMachineDefinition<TInstance, TDefinition>(MachineDefinition<TInstance, TDefinition> definition)
        where TInstance : struct, IMachineInstance<TInstance, TDefinition>
        where TDefinition : MachineDefinition<TInstance, TDefinition>
    {
        // A definition already seen returns at once, even if no list could be generated for it the
        // first time.
        if (registeredDefinitions.Contains(definition))
            return;
        registeredDefinitions.Add(definition);

        MachineInstanceList<TInstance, TDefinition> list = null;
        foreach (IMachineList existing in machineLists)
        {
            if (existing is MachineInstanceList<TInstance, TDefinition> typed)
                list = typed;
        }
        if (list == null)
        {
            // A new list is initialised with this definition and kept only if generation returned
            // one. An existing list just gains the definition as another resource type.
            list = definition.GenerateMachineList();
            if (list != null)
            {
                list.Init(definition.ThisDef());
                machineLists.Add(list);
            }
        }
        else if (!list.allMyResTypes.Contains(definition.ThisDef()))
        {
            list.allMyResTypes.Add(definition.ThisDef());
        }
        definition.RegisterWith(this, list);
    }

    /// <summary>
    /// Returns the first registered definition of that type, in registration order, or null.
    /// </summary>
    public TDefinition DefinitionCast<TDefinition>() where TDefinition : BuilderInfo
    {
        foreach (BuilderInfo definition in registeredDefinitions)
        {
            if (definition is TDefinition typed)
                return typed;
        }
        return null;
    }

    public BuilderInfo GetDefinition(int resId)
    {
        foreach (BuilderInfo definition in registeredDefinitions)
        {
            if (definition.UniqueId == resId)
                return definition;
        }
        return null;
    }

    #endregion

    #region BUILD_ERASE

    public uint GetNextMachineId()
    {
        return nextMachineId++;
    }

    public bool IsAreaFree(in GridInfo gridInfo)
    {
        foreach (Vector3Int cell in GetCells(gridInfo))
        {
            if (occupiedCells.ContainsKey(cell))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Lazily yields the box from the origin up to rotatedDimensions: origin (10,0,5) with size
    /// (2,1,3) gives 6 cells, x 10..11 and z 5..7. A zero or negative size yields none.
    /// </summary>
    public static IEnumerable<Vector3Int> GetCells(GridInfo gridInfo)
    {
        Vector3Int size = gridInfo.rotatedDimensions;
        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                for (int z = 0; z < size.z; z++)
                    yield return gridInfo.originGridCoord + new Vector3Int(x, y, z);
            }
        }
    }

    public GenericMachineInstanceRef Build(BuilderInfo definition, int rotation, Vector3Int gridMinInt, int variationIndex = -1, bool forceBuild = false)
    {
        if (definition is IMachineDefinition machineDefinition && !registeredDefinitions.Contains(definition))
            machineDefinition.Register(this);
        return definition.BuildGenericHelper(rotation, gridMinInt, GetNextMachineId(), forceBuild, false, variationIndex);
    }

    /// <summary>
    /// Maps the id, claims every covered cell (overwriting other claims) and advances the id
    /// counter.
    /// </summary>
    public void OnMachineAdded(GenericMachineInstanceRef machineRef)
    {
        machineRefById[machineRef.instanceId] = machineRef;
        foreach (Vector3Int cell in GetCells(machineRef.GetGridInfo()))
            occupiedCells[cell] = machineRef.instanceId;
        if (machineRef.instanceId >= nextMachineId)
            nextMachineId = machineRef.instanceId + 1;
    }

    public bool Erase(uint machineId, bool showEraseAnimation = true)
    {
        return machineRefById.TryGetValue(machineId, out GenericMachineInstanceRef machineRef) && Erase(machineRef, showEraseAnimation);
    }

    public bool Erase(GenericMachineInstanceRef machineRef, bool showEraseAnimation = true)
    {
        if (!machineRef.isValid)
            return false;
        foreach (Vector3Int cell in GetCells(machineRef.GetGridInfo()))
        {
            // Only cells still mapped to this machine are released, so a cell since claimed by
            // another machine keeps its owner.
            if (occupiedCells.TryGetValue(cell, out uint id) && id == machineRef.instanceId)
                occupiedCells.Remove(cell);
        }
        machineRefById.Remove(machineRef.instanceId);
        machineRef.instListRef.Destroy(machineRef.instIndex, machineRef.instanceId, showEraseAnimation);
        return true;
    }

    public List<ResourceStack> Deconstruct(uint machineId)
    {
        if (!TryGetMachineRef(machineId, out GenericMachineInstanceRef machineRef))
            return new List<ResourceStack>();
        // The refund is gathered before erasing; an unknown id gives an empty list.
        List<ResourceStack> refund = machineRef.GetAllResourcesOnDeconstruct();
        Erase(machineRef);
        return refund;
    }

    #endregion

    #region LOOKUP

    public bool TryGetMachineRef(uint machineId, out GenericMachineInstanceRef machineRef)
    {
        // A stored reference that no longer reports valid counts as missing, and the out value is
        // Null on failure.
        if (machineRefById.TryGetValue(machineId, out machineRef) && machineRef.isValid)
            return true;
        machineRef = GenericMachineInstanceRef.Null;
        return false;
    }

    public bool TryGetMachineAt(Vector3Int cell, out GenericMachineInstanceRef machineRef)
    {
        if (occupiedCells.TryGetValue(cell, out uint machineId))
            return TryGetMachineRef(machineId, out machineRef);
        machineRef = GenericMachineInstanceRef.Null;
        return false;
    }

    /// <summary>
    /// Offsets are on world axes around the origin, with y fixed to -1..1, so with every range at 1
    /// this visits 27 cells. The set keeps a multi-cell machine as a single entry.
    /// </summary>
    public void CollectMachinesInArea(Vector3Int origin, int rangeLeft, int rangeRight, int rangeBack, int rangeForward, HashSet<GenericMachineInstanceRef> results)
    {
        for (int x = -rangeLeft; x <= rangeRight; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                for (int z = -rangeBack; z <= rangeForward; z++)
                {
                    if (TryGetMachineAt(origin + new Vector3Int(x, y, z), out GenericMachineInstanceRef machineRef))
                        results.Add(machineRef);
                }
            }
        }
    }

    public bool TryGetMachineRefWithGridSearch(ref GenericMachineInstanceRef skippedMachine, Vector3Int origin, int rangeLeft, int rangeRight, int rangeBack, int rangeForward)
    {
        HashSet<GenericMachineInstanceRef> found = new HashSet<GenericMachineInstanceRef>();
        CollectMachinesInArea(origin, rangeLeft, rangeRight, rangeBack, rangeForward, found);
        found.Remove(skippedMachine);
        return found.Count > 0;
    }

    public static Matrix4x4 GetTransformMatrix(Quaternion rotation, Vector3 position, Vector3 scale)
    {
        return Matrix4x4.TRS(position, rotation, scale);
    }

    #endregion

    #region SAVE_LOAD

    public void SaveAll(SaveState saveState)
    {
        saveState.machines.Clear();
        foreach (IMachineList list in machineLists)
            list.SaveAllInInstanceOrder(saveState);
    }

    public void LoadAll(SaveState saveState)
    {
        foreach (SaveState.BuildableSaveData saveData in saveState.machines)
        {
            BuilderInfo definition = GetDefinition(saveData.resId);
            if (definition == null)
            {
                // An unknown resId is logged and skipped, and loading continues with the rest.
                Debug.LogWarning($"No machine definition with id {saveData.resId} to load machine {saveData.machineId}");
                continue;
            }
            definition.BuildGenericInstanceFromSave(saveData);
        }
    }

    #endregion
}
