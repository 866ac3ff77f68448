/*
 * Holds every instance of one machine type as structs in a flat array. Native lists are indexed by
 * the same slot number: active flags, index within the type, bounds, visual mapping, visibility
 * lists and a collision rebuild queue. Add fills a free slot and Destroy clears one and puts it in
 * unusedIndices; curCount marks how many slots have ever been in use, so most loops run from zero
 * to curCount and skip inactive slots. In a frame, UpdateAll runs each active instance's
 * simulation. ScheduleCalculateVisibility and ScheduleVisibleIndicesChanges turn chunk visibility
 * into added and removed index lists, which the scheduling and SynchronizeVisualChanges methods
 * use to stream visuals in and out and then clear the frame's dirty flags. The Burst jobs at the
 * end compute per-type indices, active flags, matrix and variation buffers, deduplicated indices
 * and chunk-column visibility.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Unity.Burst;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;
using static SaveState;

using Debug = UnityEngine.Debug;
using int4 = Unity.Mathematics.int4;

/// <summary>
/// Generic container for an array of structs that implement IMachineInstance.  
/// Also supports adding and removing instances. This abstracts much of the
/// custom code needed to batch update lots of instances at once, GPUI repositioning, 
/// and ensuring instances of the same machine type are consecutive in memory.
/// </summary>
/// <typeparam name="T">A struct that implements IMachineInstance. Instances are in an array.</typeparam>
/// <typeparam name="V">The unique MachineDefinition class of MachineDefinition objects. Defines logic, mesh and audio info of one type of machine.</typeparam>
public partial class MachineInstanceList<T, V> : ITypedMachineList<T>, IMachineList where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
{
    // ===== Serialized Instance State =====
    // An array of machine instance structs.
    public T[] myArray;

    // Index for each instance in the simulation array from the instance visuals GameObject order
    public NativeList<int> SimulationIndexToVisualIndex;
	
    // Indices that need collision rebuilt
    public NativeList<int> NeedRebuiltCollision;
	
    // Max end index of arrays with indices for specific physics and map
    public int preBuiltCount;
	
    // Indices of places that have collision
    public NativeList<int> IndicesOnMap;
	
    // Indices of places that are visible
    public NativeList<int> IndicesVisibleNow;

    // Indices of AABBs that are currently visible
    public NativeList<int> VisibleCollisionIndices;

    // Axis aligned bounding boxes (AABB) of all instances
    public NativeList<InstanceAABB> InstancesBounds;

    /// <summary>
    /// The getter returns the InstancesBounds handle by value, but a NativeList copy refers to the
    /// same native buffer, so writes through it change the same bounds data.
    /// </summary>
    public NativeList<InstanceAABB> InstancesBoundsProperty
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return InstancesBounds; }
    }
    /// <summary>
    /// Init creates this as an empty list of per-type baked matrix arrays.
    /// </summary>
    public List<NativeArray<MachineMatrices.MatrixInstData>> MachineTypeMatrices;
	
    // Index for each instance amongst instances of the same type
    public NativeList<int> IndexAmongMyType;
	
    // Whether each instance is active
    public NativeList<bool> IsActive;
    /// <summary>
    /// Slots 0 to curCount-1 exist whether active or not; the arrays can be longer, since Init
    /// sizes them to INITIAL_CAPACITY, so loops stop here and not at the array length.
    /// </summary>
    public int curCount; // Count of all machine instances (active or not) of machines of type T.
    
    /// <summary>
    /// Destroy adds a slot here after clearing it; CopyTo gives the copy its own new HashSet, so
    /// the two lists never share this set.
    /// </summary>
    public HashSet<int> unusedIndices; // Any indices that are inactive, which are ready to 'spawn' or 'activate'
    
    /// <summary>
    /// Zero while allMyResTypes is null, as before Init; after Init it is at least one, because
    /// Init seeds the list with the source definition.
    /// </summary>
    public int ResourceTypeCount
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return allMyResTypes == null ? 0 : allMyResTypes.Count; }
    }

    // ===== Serialized Definition-Based Config =====
    [SerializeField] public V sourceDef;
    /// <summary>
    /// Init computes this as hasVariations &amp;&amp; variationData has more than one entry
    /// &amp;&amp; isPowered; a powered definition with two variants gives true, one with a single
    /// variant gives false.
    /// </summary>
    [SerializeField] public bool canEverUsePower; // Will only be true if this machine type may have more than 1 variant and at least one of the variants can use power.
    /// <summary>
    /// True when there is no source definition or it has no variations; virtual, so a subclass may
    /// decide differently.
    /// </summary>
    public virtual bool SetVariantIndexToNone
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return sourceDef == null || !sourceDef.hasVariations; }
    }

    /// <summary>
    /// Init takes this from the bool that SetCustomAudioUpdateFunction returns, discarding its out
    /// value.
    /// </summary>
    [SerializeField] public bool hasAudioUpdates;

    
    /// <summary>
    /// Set from sourceDef.GetInstanceType() in Init; CheckIfMapNeedsRefresh casts other lists'
    /// values to int and looks them up in sharedMapMachineTypes.
    /// </summary>
    public MachineTypeEnum typeEnum;
    /// <summary>
    /// Camera position sampled by UpdatePlayerPos; it keeps its last value on frames with no main
    /// camera.
    /// </summary>
    public Vector3 playerPos;
    /// <summary>
    /// Set by MarkRotation; DetermineUpdateMode adds static updates while it is set, and
    /// SynchronizeVisualChanges clears it.
    /// </summary>
    public bool hasRotated;
    /// <summary>
    /// Set by MarkHologramChange, read by DetermineUpdateMode and cleared by
    /// SynchronizeVisualChanges.
    /// </summary>
    public bool hasChangedHologram;
    /// <summary>
    /// Set by MarkCountChange on each Add, Destroy and CopyTo. Other lists read it in
    /// CheckIfMapNeedsRefresh, GetChangesInActiveList skips its rebuild while it is false, and
    /// SynchronizeVisualChanges clears it.
    /// </summary>
    public bool hasBuiltOrErased;
    /// <summary>
    /// Set at the end of ScheduleVisibilityCalculationJobs and cleared by SynchronizeVisualChanges.
    /// </summary>
    public bool hasUpdatedVisibility;
    /// <summary>
    /// Result computed by SynchronizeVisualChanges; RefreshListRefs resets it to false.
    /// </summary>
    public bool mapIndicesRebuilt;
    /// <summary>
    /// Set once ScheduleUpdateIndicesJobs has deduplicated the collision rebuild queue.
    /// </summary>
    public bool colIndicesRebuilt;
    /// <summary>
    /// Result computed by SynchronizeVisualChanges: true when forced or when any collider index was
    /// added or removed.
    /// </summary>
    public bool occlusionIndicesRebuilt;
    /// <summary>
    /// Raised by count changes, RefreshListRefs, SetFlagForMapRefresh and, through
    /// CheckIfMapNeedsRefresh, by builds in other lists; SynchronizeVisualChanges folds it into
    /// mapIndicesRebuilt and then clears it.
    /// </summary>
    public bool needsToRebuildMapMarkers;
    /// <summary>
    /// Filled by MarkPortsForRebuild; any entry makes NeedsToUpdatePorts true, and
    /// SynchronizeVisualChanges empties it.
    /// </summary>
    public HashSet<PortType> portTypesToRebuild;
    
    /// <summary>
    /// Add stores each instance's position in this list as IndexAmongMyType, so an instance whose
    /// definition is missing here gets -1.
    /// </summary>
    [SerializeField] public List<V> allMyResTypes; // List of the definitions that need loading

    /// <summary>
    /// MachineTypeEnum values cast to int; a build or erase in a list of one of these types makes
    /// this list rebuild its map markers.
    /// </summary>
    public List<int> sharedMapMachineTypes;
    /// <summary>
    /// ClearMeshesAndConstrainUpdateFlags masks update modes with this; Init allows all meshes and
    /// maps, and None turns the mask off instead of blocking every mode.
    /// </summary>
    public GPUI_Manager.MachineGpuiUpdateType validUpdateModes;

    public VisualsUpdateFrequency updateFrequency;
    /// <summary>
    /// MarkCountChange queues every type in this set for rebuild, and HasPorts tests membership in
    /// it.
    /// </summary>
    public HashSet<PortType> portTypes;
    /// <summary>
    /// Any value other than None makes NeedsToUpdatePorts true even when no port type is queued.
    /// </summary>
    public PortTypesUpdate isFullPortsUpdate;
    
    /// <summary>
    /// The four GPUI data lists are split into static or dynamic and world or map; Init creates all
    /// four empty.
    /// </summary>
    [SerializeField] public List<GPUI_Manager.DataForGPUI> staticGpuiForMachineType;
    [SerializeField] public List<GPUI_Manager.DataForGPUI> dynamicGpuiForMachineType;
    [SerializeField] public List<GPUI_Manager.DataForGPUI> staticMapGpuiForMachineType;
    [SerializeField] public List<GPUI_Manager.DataForGPUI> dynamicMapGpuiForMachineType;

    /// <summary>
    /// Same slot numbering as myArray, so visualsList[i] holds the visual state of myArray[i]; Add
    /// and RemoveVisuals reset the entry to default.
    /// </summary>
    public StreamedMachineData<T, V>[] visualsList; // Video game visual data for the machines, which are parallel to the logical instances
    
    /// <summary>
    /// Videogame holograms to erase this frame.
    /// This is a queue of all the individual holograms that may need to erase this frame. Actual erase audio and video
    /// runs just once per frame no matter how many entries in this queue, but the queue here records which erase holograms
    /// should be displayed this frame. It will be cleared out at the end of the frame, or if all actions are canceled.
    /// </summary>
    public List<StreamedHologramData> eraseHolograms;
    /// <summary>
    /// Scratch list reused by SaveAllInInstanceOrder so a save adds no list allocation; readonly
    /// fixes the list object, not its contents.
    /// </summary>
    public readonly List<int> _sortedIndices = new List<int>();

    /// <summary>
    /// Player position at the last distance recalculation; UpdatePlayerPos moves it only when the
    /// player has moved past the threshold.
    /// </summary>
    public Vector3 lastPlayerPos;

    /// <summary>
    /// Stacks of inactive visuals kept for reuse; Init creates one stack, and callers reach the
    /// right stack through GetVisualsPool.
    /// </summary>
    public Stack<MachineVisuals<T, V>>[] visualsPools;
    /// <summary>
    /// Compared squared against the camera's movement, so a move whose squared length exceeds 81
    /// triggers a recalculation.
    /// </summary>
    public const float DIST_THRESHOLD_FOR_PLAYER_DIST_RECALC = 9;
    
    public bool shouldUpdatePlayerDistThisFrame;
    public bool shouldRunVisUpdateFuncsThisFrame;
    /// <summary>
    /// Recomputed by InitResourcesAndMeshes: true when any definition in allMyResTypes has a
    /// visualsPrefab.
    /// </summary>
    public bool usesPrefabInstances;

    /// <summary>
    /// Recounted from zero on each RunLocalMatrixVisualUpdate from the isPlayingAudio flags of
    /// valid visible instances.
    /// </summary>
    public int curMachinesPlayingAudio;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IMachineDefinition GetSourceDef()
    {
        return sourceDef;
    }
    /// <summary>
    /// ClearAllVisuals goes first because it reads curCount and visualsList and clears
    /// IndicesVisibleNow, which must still be allocated; the native lists are released after it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        ClearAllVisuals();
        IsActive.Dispose();
        IndexAmongMyType.Dispose();
        SimulationIndexToVisualIndex.Dispose();
        NeedRebuiltCollision.Dispose();
        IndicesOnMap.Dispose();
        IndicesVisibleNow.Dispose();
        VisibleCollisionIndices.Dispose();
        InstancesBounds.Dispose();
    }
    
    #region SaveLoad
    // SAVE
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveAllInInstanceOrder(SaveState saveData)
    {
        // Collects the active slots and sorts them by machine id, so the save order does not
        // depend on which slots were reused; slots 0, 1 and 2 with ids 7, 3 and 5 are saved in the
        // order 1, 2, 0.
        _sortedIndices.Clear();
        for (int i = 0; i < curCount; i++)
        {
            if (IsActive[i])
                _sortedIndices.Add(i);
        }
        _sortedIndices.Sort(SortById);
        foreach (int index in _sortedIndices)
            saveData.machines.Add(SaveStateDataHelper(ref myArray[index], saveData));
    }
    
    /// <summary>
    /// Same records as SaveAllInInstanceOrder, but in slot order with no sort.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveAll(SaveState saveData)
    {
        for (int i = 0; i < curCount; i++)
        {
            if (IsActive[i])
                saveData.machines.Add(SaveStateDataHelper(ref myArray[i], saveData));
        }
    }
        
    /// <summary>
    /// Builds one slot's record without adding it to any SaveState; the slot is not checked for
    /// being active.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SaveState.BuildableSaveData GetSaveData(int index) => SaveStateDataHelper(ref myArray[index], null);

    /// <summary>
    /// Fills the fields every machine shares, then lets the definition add its own; inventories go
    /// through the definition type's SaveInventories.
    /// </summary>
    public SaveState.BuildableSaveData SaveStateDataHelper(ref T inst, SaveState saveState)
    {
        // Taken by ref so id, power state and inventories come from the stored struct and not a
        // copy.
        ref CommonMachineInfo commonInfo = ref inst.GetCommonInfoRef(ref inst);
        GridInfo gridInfo = inst.GetMyGridInfo();
        SaveState.BuildableSaveData saveData = new SaveState.BuildableSaveData
        {
            machineId = commonInfo.myMachineId,
            resId = inst.myDef.UniqueId,
            originGridCoord = gridInfo.originGridCoord,
            yawRotation = gridInfo.yawRotation,
            variationIndex = gridInfo.variationIndex,
            isOn = commonInfo.isOn,
            itemSlots = MachineDefinition<T, V>.SaveInventories(commonInfo.resourceInventories)
        };
        // Runs after the common fields are set, so the definition can add to or overwrite them
        // before the record is returned.
        inst.myDef.SaveStateData(ref inst, ref saveData);
        return saveData;
    }
    #endregion

    // ===== Initialize visual streaming and the instance array =====
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Init(V machineDef)
    {
        sourceDef = machineDef;
        typeEnum = machineDef.GetInstanceType();
        // curCount starts at zero, so no slot of the new arrays is in use yet.
        myArray = new T[INITIAL_CAPACITY];
        visualsList = new StreamedMachineData<T, V>[INITIAL_CAPACITY];
        curCount = 0;
        preBuiltCount = 0;
        unusedIndices = new HashSet<int>();
        // Persistent native lists outlive frames and stay allocated until Dispose releases them.
        IsActive = new NativeList<bool>(INITIAL_CAPACITY, Allocator.Persistent);
        IndexAmongMyType = new NativeList<int>(INITIAL_CAPACITY, Allocator.Persistent);
        SimulationIndexToVisualIndex = new NativeList<int>(INITIAL_CAPACITY, Allocator.Persistent);
        NeedRebuiltCollision = new NativeList<int>(INITIAL_CAPACITY, Allocator.Persistent);
        IndicesOnMap = new NativeList<int>(INITIAL_CAPACITY, Allocator.Persistent);
        IndicesVisibleNow = new NativeList<int>(INITIAL_CAPACITY, Allocator.Persistent);
        VisibleCollisionIndices = new NativeList<int>(INITIAL_CAPACITY, Allocator.Persistent);
        InstancesBounds = new NativeList<InstanceAABB>(INITIAL_CAPACITY, Allocator.Persistent);
        MachineTypeMatrices = new List<NativeArray<MachineMatrices.MatrixInstData>>();
        // The source definition is the first and, until something adds more, only definition.
        allMyResTypes = new List<V> { machineDef };
        sharedMapMachineTypes = new List<int>();
        portTypes = new HashSet<PortType>();
        portTypesToRebuild = new HashSet<PortType>();
        eraseHolograms = new List<StreamedHologramData>();
        staticGpuiForMachineType = new List<GPUI_Manager.DataForGPUI>();
        dynamicGpuiForMachineType = new List<GPUI_Manager.DataForGPUI>();
        staticMapGpuiForMachineType = new List<GPUI_Manager.DataForGPUI>();
        dynamicMapGpuiForMachineType = new List<GPUI_Manager.DataForGPUI>();
        // Starts with a single pool of visuals.
        visualsPools = new[] { new Stack<MachineVisuals<T, V>>() };
        canEverUsePower = machineDef.hasVariations && machineDef.variationData != null && machineDef.variationData.Length > 1 && machineDef.isPowered;
        hasAudioUpdates = machineDef.SetCustomAudioUpdateFunction(out _);
        validUpdateModes = GPUI_Manager.MachineGpuiUpdateType.AllMeshes | GPUI_Manager.MachineGpuiUpdateType.AllMaps;
        updateFrequency = VisualsUpdateFrequency.EveryFrame;
        // Runs last because it reads allMyResTypes, which is set above.
        InitResourcesAndMeshes();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void InitResourcesAndMeshes()
    {
        // The flags are ORed together, so one definition with a prefab is enough to set it; null
        // entries add nothing.
        usesPrefabInstances = false;
        foreach (V resType in allMyResTypes)
            usesPrefabInstances |= resType != null && resType.visualsPrefab != null;
    }
    
    // ===== Sim Update =====

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePlayerPos()
    {
        // Camera.main is null when no camera is tagged as main; playerPos then keeps its old
        // value.
        Camera cam = Camera.main;
        if (cam != null)
            playerPos = cam.transform.position;
        // A move from (0,0,0) to (6,0,7) has squared length 85, above 81, so it triggers a
        // recalculation and moves lastPlayerPos; a move to (5,0,5), squared 50, does not.
        shouldUpdatePlayerDistThisFrame = (playerPos - lastPlayerPos).sqrMagnitude > DIST_THRESHOLD_FOR_PLAYER_DIST_RECALC * DIST_THRESHOLD_FOR_PLAYER_DIST_RECALC;
        if (shouldUpdatePlayerDistThisFrame)
            lastPlayerPos = playerPos;
        shouldRunVisUpdateFuncsThisFrame = true;
    }
    
    /// <summary>
    /// Refreshes the player position, then updates each active slot in slot order; inactive slots
    /// within curCount are skipped.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateAll(bool shouldElapseTime, bool isRefresh)
    {
        UpdatePlayerPos();
        for (int i = 0; i < curCount; i++)
        {
            if (IsActive[i])
                BaseUpdate(ref myArray[i], shouldElapseTime, isRefresh);
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BaseUpdate(ref T curInst, bool shouldElapseTime, bool isRefresh)
    {
        // Power is refreshed before the simulation step, so the step sees this frame's
        // hasValidPower.
        UpdatePowerStatus(ref curInst);
        // With shouldElapseTime false the update still runs, but with zero elapsed time.
        float dt = shouldElapseTime ? Time.deltaTime : 0f;
        V def = curInst.myDef;
        // The definition's SimUpdateFunc delegate takes precedence; the struct's own SimUpdate
        // runs only when there is no definition or no delegate.
        if (def != null && def.SimUpdateFunc != null)
            def.SimUpdateFunc(ref curInst, dt);
        else
            curInst.SimUpdate(dt);
    }

    /// <summary>
    /// Range checks come before indexing; a stored -1 means the slot has no visuals mapped.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ContainsSimulationToVisualIndex(int itemIndex)
    {
        return itemIndex >= 0 && itemIndex < SimulationIndexToVisualIndex.Length && SimulationIndexToVisualIndex[itemIndex] >= 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGetVisualIndex(int itemIndex, out int index)
    {
        // index is -1 whenever no mapping exists, so the result and index agree.
        index = ContainsSimulationToVisualIndex(itemIndex) ? SimulationIndexToVisualIndex[itemIndex] : -1;
        return index >= 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkCollisionForRebuild(int itemIndex)
    {
        // Duplicates are allowed here; ScheduleUpdateIndicesJobs later compacts the queue with
        // RemoveDuplicateIndicesJob.
        NeedRebuiltCollision.Add(itemIndex);
    }
    
    // Note: This API is only applicable to machines without multiple dynamic and static world matrices
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkRotation(in GenericMachineInstanceRef instRef, in int newYaw)
    {
        // VerifyIndex needs an active slot with a matching machine id, so a ref to a slot that was
        // destroyed and reused by another machine is ignored.
        if (!VerifyIndex(instRef.instIndex, instRef.instanceId))
            return;
        // By ref, so the new yaw is written into the stored struct.
        ref GridInfo gridInfo = ref GetGridInfo(instRef.instIndex);
        gridInfo.yawRotation = newYaw;
        // Bounds are rebuilt from the rotated grid info because a rotation can change the
        // footprint that visibility tests use.
        InstancesBounds[instRef.instIndex] = gridInfo.GetBounds();
        hasRotated = true;
        MarkCollisionForRebuild(instRef.instIndex);
    }

    /// <summary>
    /// Sets the rebuild flag when any other list built or erased this frame and its type is listed
    /// in sharedMapMachineTypes; it never clears the flag.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckIfMapNeedsRefresh(ref IMachineList[] typedMachineList)
    {
        if (typedMachineList == null)
            return;
        foreach (IMachineList list in typedMachineList)
        {
            if (list != null && list != this && list.hasBuiltOrErased && sharedMapMachineTypes.Contains((int)list.typeEnum))
                needsToRebuildMapMarkers = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual bool NeedsToUpdatePorts()
    {
        return portTypesToRebuild.Count > 0 || isFullPortsUpdate != PortTypesUpdate.None;
    }
    
    // Other machine types may need to update visualization when this machine is placed or removed.
    // For example, a port (track or ingredient) may be used as a map ingredient or as an unplaceable port.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetFlagForMapRefresh()
    {
        needsToRebuildMapMarkers = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UpdateSharedMapMarkerList(HashSet<GPUInstancer.GPUInstancerPrefabPrototype> curSet, List<int> list)
    {
        // A change is reported when the flag is set or the counts differ; with the flag clear,
        // three old entries and three new ones give false even if the indices differ.
        bool changed = needsToRebuildMapMarkers || list.Count != IndicesOnMap.Length;
        list.Clear();
        for (int i = 0; i < IndicesOnMap.Length; i++)
            list.Add(IndicesOnMap[i]);
        return changed;
    }

    // Refresh the resource arrays, static matrix, and visibility.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshListRefs()
    {
        // Rebuilds bounds only for active slots from their current grid info; inactive slots keep
        // their old bounds.
        for (int i = 0; i < curCount; i++)
        {
            if (IsActive[i])
                InstancesBounds[i] = GetGridInfo(i).GetBounds();
        }
        mapIndicesRebuilt = false;
        needsToRebuildMapMarkers = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasPorts(PortType type)
    {
        return portTypes.Contains(type);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkPortsForRebuild(PortType type)
    {
        portTypesToRebuild.Add(type);
    }
    
    /// <summary>
    /// Indicate that some instance of this machine list was just deleted or created.
    /// Used by the rebuilding ports and map markers function
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkCountChange(bool isErase = false)
    {
        // Every port type this list owns is queued, so ports of each type are rebuilt after any
        // add or remove.
        hasBuiltOrErased = true;
        needsToRebuildMapMarkers = true;
        foreach (PortType type in portTypes)
            MarkPortsForRebuild(type);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkHologramChange(in GenericMachineInstanceRef machineRef)
    {
        hasChangedHologram = true;
    }

    /// <summary>
    /// Hands each mask to UpdateVisibleIndices along with its index list and its added and removed
    /// outputs, in the order map, mesh and collider.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ScheduleVisibilityCalculationJobs(NativeArray<bool> isMapVisible, NativeArray<bool> isVisible, NativeArray<bool> isColliderVisible, ref VisibilityData changedIndices)
    {
        UpdateVisibleIndices(isMapVisible, IndicesOnMap, changedIndices.addedMapIndices, changedIndices.removedMapIndices);
        UpdateVisibleIndices(isVisible, IndicesVisibleNow, changedIndices.addedIndices, changedIndices.removedIndices);
        UpdateVisibleIndices(isColliderVisible, VisibleCollisionIndices, changedIndices.addedColliderIndices, changedIndices.removedColliderIndices);
        hasUpdatedVisibility = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ScheduleUpdateIndicesJobs(ref VisibilityData changedIndices)
    {
        // The job pads the mapping to curCount with -1, then maps each newly visible mesh index to
        // itself; Complete runs at once, so the job is done before the loop below writes to the
        // same list.
        new UpdateSimulationToVisualIndexJob
        {
            SimulationIndexToVisualIndex = SimulationIndexToVisualIndex,
            AddedMapIndices = changedIndices.addedIndices,
            CurrentSimulationCount = curCount
        }.Schedule().Complete();
        // Indices that left view lose their mapping; the length check covers indices past the
        // padded list.
        for (int i = 0; i < changedIndices.removedIndices.Length; i++)
        {
            int index = changedIndices.removedIndices[i];
            if (index < SimulationIndexToVisualIndex.Length)
                SimulationIndexToVisualIndex[index] = -1;
        }
        // Colliders that came into view are queued for rebuild before the queue is deduplicated.
        for (int i = 0; i < changedIndices.addedColliderIndices.Length; i++)
            MarkCollisionForRebuild(changedIndices.addedColliderIndices[i]);
        new RemoveDuplicateIndicesJob { Indices = NeedRebuiltCollision }.Schedule().Complete();
        colIndicesRebuilt = true;
    }

    // Transfer data from this list to the visualization data list, which call the OnStatusChanged methods of each visual.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SynchronizeVisualChanges(bool forceRebuildMaps, bool forceRebuildOcclusion, ref VisibilityData changedIndices)
    {
        // Visuals stream in and out first, then the rebuild results are computed from the changed
        // index counts and forced flags. Last, the frame flags DetermineUpdateMode reads are
        // cleared, so a mode worked out after this call adds no static update until something sets
        // them again.
        SyncVisualsToSortedIndices(IndicesVisibleNow, changedIndices.addedIndices, changedIndices.removedIndices);
        mapIndicesRebuilt = forceRebuildMaps || needsToRebuildMapMarkers || changedIndices.addedMapIndices.Length > 0 || changedIndices.removedMapIndices.Length > 0;
        occlusionIndicesRebuilt = forceRebuildOcclusion || changedIndices.addedColliderIndices.Length > 0 || changedIndices.removedColliderIndices.Length > 0;
        needsToRebuildMapMarkers = false;
        hasRotated = false;
        hasChangedHologram = false;
        hasBuiltOrErased = false;
        hasUpdatedVisibility = false;
        portTypesToRebuild.Clear();
    }
    
    // Copy movable colliders matrices to a new MachineInstanceList being constructed at the time,
    // ensuring the instances are in the same order
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void AddCollider(int addedColliderIndex, Span<Matrix4x4> worldMatrices)
    {
        // The base version only queues the collider for rebuild and leaves the matrices alone;
        // subclasses may override it.
        MarkCollisionForRebuild(addedColliderIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SyncVisualsToSortedIndices(NativeList<int> indicesList, NativeList<int> addedItems, NativeList<int> deletedItems, bool addInstance = true)
    {
        // Removals run before additions, so an index in both lists ends with its visuals set up.
        for (int i = 0; i < deletedItems.Length; i++)
            RemoveVisuals(deletedItems[i]);
        for (int i = 0; i < addedItems.Length; i++)
            SetupVisuals(addedItems[i], addInstance);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResyncVisualsLists(IMachineList src)
    {
        // Copies the source list's visuals into this list; a source of another generic type is
        // ignored.
        if (src is MachineInstanceList<T, V> other)
            other.CopyVisuals(this);
    }

    // Removes one machines visuals
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearPrefabInstance(ref StreamedMachineData<T, V> visData, ref T inst)
    {
        // Pooled visuals are detached from the instance, hidden and pushed back onto their
        // definition's pool; a rig object with no MachineVisuals is destroyed instead.
        if (visData.visuals != null)
        {
            visData.visuals.instanceRef = GenericMachineInstanceRef.Null;
            visData.visuals.gameObject.SetActive(false);
            GetVisualsPool(visData.definition).Push(visData.visuals);
        }
        else if (visData.rigGO != null)
        {
            UnityEngine.Object.Destroy(visData.rigGO);
        }
        // When there was a rig object, the instance's game object reference is cleared so it no
        // longer points at a pooled or destroyed object.
        if (visData.rigGO != null)
            inst.SetGameObjReference(null);
        visData = default;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveVisuals(int instIndex, bool showEraseAnim = false)
    {
        // Indices outside 0 to curCount-1 are ignored; inactive slots in range are still handled,
        // which Destroy needs since it calls this before marking the slot inactive.
        if (instIndex < 0 || instIndex >= curCount)
            return;
        if (showEraseAnim)
            eraseHolograms.Add(new StreamedHologramData { builderInfo = myArray[instIndex].myDef, gridInfo = myArray[instIndex].GetMyGridInfo(), isErase = true });
        if (visualsList[instIndex].hasVisuals)
            ClearPrefabInstance(ref visualsList[instIndex], ref myArray[instIndex]);
        else
            visualsList[instIndex] = default;
        if (instIndex < SimulationIndexToVisualIndex.Length)
            SimulationIndexToVisualIndex[instIndex] = -1;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PrepoolVisuals(int indexAmongMyType, int maxToPreAllocate, int maxStepSize = -1)
    {
        // An out-of-range index falls back to sourceDef. Pool size is topped up to
        // maxToPreAllocate, capped per call by maxStepSize when that is zero or more. With a
        // target of 10, 4 pooled and a step of 3, three objects are made; with step -1, six.
        V def = indexAmongMyType >= 0 && indexAmongMyType < allMyResTypes.Count ? allMyResTypes[indexAmongMyType] : sourceDef;
        if (def == null || def.visualsPrefab == null)
            return;
        Stack<MachineVisuals<T, V>> pool = GetVisualsPool(def);
        // When the pool already holds enough, toAdd is zero or negative and the loop makes
        // nothing.
        int toAdd = maxToPreAllocate - pool.Count;
        if (maxStepSize >= 0)
            toAdd = Math.Min(toAdd, maxStepSize);
        for (int i = 0; i < toAdd; i++)
        {
            MachineVisuals<T, V> visuals = UnityEngine.Object.Instantiate(def.visualsPrefab);
            visuals.gameObject.SetActive(false);
            pool.Push(visuals);
        }
    }

    // Removes all machines' visuals
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearAllVisuals()
    {
        // Slot visuals are released first, which pushes pooled objects back onto their pools; the
        // pools are then drained, so those objects are cleaned up and destroyed too.
        for (int i = 0; i < curCount; i++)
        {
            if (visualsList[i].hasVisuals)
                RemoveVisuals(i);
        }
        IndicesVisibleNow.Clear();
        foreach (Stack<MachineVisuals<T, V>> pool in visualsPools)
        {
            while (pool.Count > 0)
            {
                MachineVisuals<T, V> visuals = pool.Pop();
                // Destroyed Unity objects compare equal to null, so such entries are popped and
                // skipped.
                if (visuals == null)
                    continue;
                GameObject visualsGO = visuals.gameObject;
                visuals.HandleCleanup();
                UnityEngine.Object.Destroy(visualsGO);
            }
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SetupVisualsDataStruct(in int instIndex)
    {
        // GenerateData is virtual; when an override returns some other streamed type, plain data
        // from NewStreamedData is used. The visual index returned is the simulation index itself.
        visualsList[instIndex] = GenerateData(instIndex) is StreamedMachineData<T, V> streamedData ? streamedData : NewStreamedData(instIndex);
        return instIndex;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupVisualsInstance(in int instIndex, in int visualsIndex)
    {
        // Without a visuals prefab it returns early, so the data entry stays but no GameObject is
        // attached.
        ref T inst = ref myArray[instIndex];
        ref StreamedMachineData<T, V> streamedData = ref visualsList[visualsIndex];
        V def = inst.myDef;
        if (def == null || def.visualsPrefab == null)
            return;
        Stack<MachineVisuals<T, V>> pool = GetVisualsPool(def);
        // A pooled object is reused when there is one; otherwise a new one is made from the
        // prefab.
        MachineVisuals<T, V> visuals = pool.Count > 0 ? pool.Pop() : UnityEngine.Object.Instantiate(def.visualsPrefab);
        visuals.gameObject.SetActive(true);
        visuals.name = def.visualsPrefab.name;
        visuals.transform.position = streamedData.translation;
        visuals.transform.rotation = streamedData.rotation;
        visuals.instanceRef = streamedData._instanceRef;
        MachineFMODSource[] sources = def.audioSources;
        visuals.CopyAudio(ref sources);
        streamedData.visuals = visuals;
        if (visuals.TryGetComponent(out Frobbable frobbable))
            frobbable.streamData = new StreamableData { _instanceRef = streamedData._instanceRef };
        streamedData.rigGO = visuals.gameObject;
        // GetComponentsInChildren includes the root's own Transform, so visualGOs holds the rig
        // object and all its descendants.
        Transform[] children = visuals.GetComponentsInChildren<Transform>();
        streamedData.visualGOs = new GameObject[children.Length];
        for (int i = 0; i < children.Length; i++)
            streamedData.visualGOs[i] = children[i].gameObject;
        inst.SetGameObjReference(streamedData.rigGO);
        // Called last so the definition sees the fully filled data and the instance's game object
        // reference.
        def.OnStreamIn(ref streamedData, ref inst);
    }

    // Add items to the visuals array inside the visuals MachineList
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupVisuals(in int instIndex, bool addInstance = true)
    {
        // Inactive or out-of-range slots get nothing; with addInstance false only the data struct
        // and mapping are made, with no GameObject.
        if (!IsValidIndex(instIndex))
            return;
        int visualsIndex = SetupVisualsDataStruct(instIndex);
        if (instIndex < SimulationIndexToVisualIndex.Length)
            SimulationIndexToVisualIndex[instIndex] = visualsIndex;
        if (addInstance)
            SetupVisualsInstance(instIndex, visualsIndex);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual ITypedStreamedMachineInstance<T, V> GenerateData(int instIndex)
    {
        // The base version returns plain streamed data; subclasses override it to supply their
        // own.
        return NewStreamedData(instIndex);
    }

    public StreamedMachineData<T, V> NewStreamedData(int instIndex)
    {
        ref T inst = ref myArray[instIndex];
        GridInfo gridInfo = inst.GetMyGridInfo();
        V def = inst.myDef;
        // One matrix per transform of interest plus one more: three transforms give four matrices,
        // and no definition gives one.
        int localMatrixCount = (def != null && def.visualTransformsOfInterest != null ? def.visualTransformsOfInterest.Length : 0) + 1;
        return new StreamedMachineData<T, V>
        {
            definition = def,
            _instanceRef = new GenericMachineInstanceRef(this, instIndex, inst.GetCommonInfoRef(ref inst).myMachineId),
            gridInfo = gridInfo,
            translation = gridInfo.originGridCoord,
            rotation = gridInfo.rotation,
            propBlock = new MaterialPropertyBlock(),
            visualGOs = new GameObject[0],
            materialList = new[] { new GpuiPrefabSettings() },
            localDynamicMatrices = new Matrix4x4[localMatrixCount]
        };
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateGpuiFunction(ref T curInst, ref StreamedMachineData<T, V> visData, float dt, GPUI_Manager.MachineGpuiUpdateType updateMode, Span<Matrix4x4> localDynamicMatrices)
    {
        // Visuals whose data has no definition are skipped; the grid info is refreshed before the
        // delegates run so they see the current placement.
        V def = visData.definition;
        if (def == null)
            return;
        visData.gridInfo = curInst.GetMyGridInfo();
        if (visData.hasVisuals && def.UpdateDelWrapper != null && def.UpdateDelWrapper.UpdateStateVisualsFunc != null)
            def.UpdateDelWrapper.UpdateStateVisualsFunc(ref curInst, localDynamicMatrices, ref visData, dt);
        if (visData.visuals != null)
            visData.visuals.UpdateVisuals(ref curInst, dt, localDynamicMatrices);
        // isPlayingAudio changes only when the definition has an audio delegate; otherwise it
        // keeps its previous value.
        if (def.UpdateAudioStateFunc != null)
            visData.isPlayingAudio = def.UpdateAudioStateFunc(ref curInst, ref visData);
    }

    // The visibility scheduled to run this frame. Then continually causes periodic, batched updates to run as machines
    // in the GPUInstancer manager's arrays come into view.
    // Performs a periodic (every VertexCostAlg.GPUI_UPDATE_FREQUENCY frames) update or one update when turned on
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void ScheduleJobsToPushGPUData(V resourceType, GPUI_Manager.MachineGpuiUpdateType updateMode, ref StreamedMatrixData streamedMatrixData, NativeArray<JobHandle> inputDependencies)
    {
        // The base version only caps the count: 50 prepared entries with 20 visible instances
        // iterate 20.
        streamedMatrixData.numToIterate = Math.Min(streamedMatrixData.num, IndicesVisibleNow.Length);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateGpuiFunctionWorldMatrices(ref T curInst, ref StreamedMachineData<T, V> visData, GPUI_Manager gpuiMan, GPUI_Manager.MachineGpuiUpdateType updateMode, Span<Matrix4x4> worldMatrices)
    {
        // One TRS matrix with unit scale is built and written into every slot of worldMatrices,
        // and the rig object, if any, is moved to the same pose.
        GridInfo gridInfo = curInst.GetMyGridInfo();
        visData.gridInfo = gridInfo;
        visData.translation = gridInfo.originGridCoord;
        visData.rotation = gridInfo.rotation;
        Matrix4x4 worldMatrix = Matrix4x4.TRS(visData.translation, visData.rotation, Vector3.one);
        for (int i = 0; i < worldMatrices.Length; i++)
            worldMatrices[i] = worldMatrix;
        if (visData.rigGO != null)
        {
            visData.rigGO.transform.position = visData.translation;
            visData.rigGO.transform.rotation = visData.rotation;
        }
    }

    // GPUI
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateHologramAnims(in float dt)
    {
        // Queued erase holograms are dropped each frame in the base version, so an erase hologram
        // lasts a single frame.
        eraseHolograms.Clear();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual GPUI_Manager.MachineGpuiUpdateType DetermineUpdateMode()
    {
        // Dynamic meshes and maps are always updated; static ones are added only when a build,
        // erase, rotation, hologram change or marker rebuild is pending. With hasRotated set and
        // the Init mask, the result is the dynamic and static meshes and maps.
        GPUI_Manager.MachineGpuiUpdateType updateMode = GPUI_Manager.MachineGpuiUpdateType.DynamicMeshes | GPUI_Manager.MachineGpuiUpdateType.DynamicMaps;
        if (hasBuiltOrErased || hasRotated || hasChangedHologram || needsToRebuildMapMarkers)
            updateMode |= GPUI_Manager.MachineGpuiUpdateType.StaticMeshes | GPUI_Manager.MachineGpuiUpdateType.StaticMaps;
        if (NeedsToUpdatePorts())
            updateMode |= GPUI_Manager.MachineGpuiUpdateType.DrawPorts;
        ClearMeshesAndConstrainUpdateFlags(ref updateMode);
        return updateMode;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearMeshesAndConstrainUpdateFlags(ref GPUI_Manager.MachineGpuiUpdateType updateMode)
    {
        // A DrawPorts bit survives only if validUpdateModes contains it.
        if (validUpdateModes != GPUI_Manager.MachineGpuiUpdateType.None)
            updateMode &= validUpdateModes;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RunLocalUpdates(float dt, ref VisibilityData changedIndices, ref LocalMatrixUpdateData updateData)
    {
        // Local matrices and audio are updated before world matrices, and the hologram queue is
        // cleared last.
        RunLocalMatrixVisualUpdate(dt, ref changedIndices, ref updateData);
        RunWorldMatrixVisualUpdate(dt, ref changedIndices, ref updateData);
        UpdateHologramAnims(dt);
    }
    
    // Computes GPUI update jobs to recompute matrices as needed, populate the list of dirty ones, and trigger updates
    // to the GPUI managers to push the matrix changes.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ScheduleComputeMatrices(ref LocalMatrixUpdateData updateData, NativeList<JobHandle> inputDependencies)
    {
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SchedulePushGPUData(ref LocalMatrixUpdateData updateData, NativeArray<JobHandle> inputDependencies)
    {
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RunWorldMatrixVisualUpdate(float dt, ref VisibilityData changedIndices, ref LocalMatrixUpdateData updateData)
    {
        GPUI_Manager.MachineGpuiUpdateType updateMode = DetermineUpdateMode();
        // One stack-allocated matrix is reused for every instance; IndicesVisibleNow may still
        // name slots that have become inactive, so each is checked.
        Span<Matrix4x4> worldMatrices = stackalloc Matrix4x4[1];
        for (int i = 0; i < IndicesVisibleNow.Length; i++)
        {
            int index = IndicesVisibleNow[i];
            if (IsValidIndex(index))
                UpdateGpuiFunctionWorldMatrices(ref myArray[index], ref visualsList[index], GPUI_Manager.instance, updateMode, worldMatrices);
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RunLocalMatrixVisualUpdate(float dt, ref VisibilityData changedIndices, ref LocalMatrixUpdateData localMatrixUpdateData)
    {
        GPUI_Manager.MachineGpuiUpdateType updateMode = DetermineUpdateMode();
        // updatedCount is only incremented here, never reset, so it adds up across calls until the
        // caller resets it.
        curMachinesPlayingAudio = 0;
        for (int i = 0; i < IndicesVisibleNow.Length; i++)
        {
            int index = IndicesVisibleNow[i];
            if (!IsValidIndex(index))
                continue;
            ref StreamedMachineData<T, V> streamedData = ref visualsList[index];
            UpdateGpuiFunction(ref myArray[index], ref streamedData, dt, updateMode, streamedData.localDynamicMatrices);
            if (streamedData.isPlayingAudio)
                curMachinesPlayingAudio++;
            localMatrixUpdateData.updatedCount++;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePowerStatus(ref T curInst)
    {
        ref PowerInfo powerInfo = ref curInst.GetPowerInfoRef(ref curInst);
        GridInfo gridInfo = curInst.GetMyGridInfo();
        // All three must hold: a connected machine with a transient power ratio of 0 has no valid
        // power, and one that does not require power never does.
        powerInfo.hasValidPower = powerInfo.requiresPower && gridInfo.isConnectedToGrid && gridInfo.transientPowerRatio > 0f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyVisuals(IMachineList target)
    {
        if (target is MachineInstanceList<T, V> newList)
            CopyVisuals(newList);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyVisuals(MachineInstanceList<T, V> newList)
    {
        // Copies the first curCount entries; struct fields are copied, while object references
        // such as visuals are shared between the lists.
        newList.EnsureCapacity(curCount);
        Array.Copy(visualsList, newList.visualsList, curCount);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyTo(IMachineList target, bool keepVisualsData)
    {
        // The flag is inverted on the way: keepVisualsData true means the visuals are copied.
        if (target is MachineInstanceList<T, V> newList)
            CopyTo(newList, !keepVisualsData);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void CopyTo(MachineInstanceList<T, V> newList, bool skipVisualDataCopy)
    {
        // Instances, counts, free and used slot sets, and the active, per-type and bounds lists
        // are copied; the visibility and mapping lists are not. MarkCountChange makes the new list
        // rebuild its ports and map markers.
        newList.EnsureCapacity(curCount);
        Array.Copy(myArray, newList.myArray, curCount);
        newList.curCount = curCount;
        newList.preBuiltCount = preBuiltCount;
        newList.unusedIndices = new HashSet<int>(unusedIndices);
        newList.allUsedIndices.Clear();
        newList.allUsedIndices.AddRange(allUsedIndices);
        newList.IsActive.Clear();
        newList.IndexAmongMyType.Clear();
        newList.InstancesBounds.Clear();
        for (int i = 0; i < curCount; i++)
        {
            newList.IsActive.Add(IsActive[i]);
            newList.IndexAmongMyType.Add(IndexAmongMyType[i]);
            newList.InstancesBounds.Add(InstancesBounds[i]);
        }
        newList.MarkCountChange();
        if (!skipVisualDataCopy)
            CopyVisuals(newList);
    }

    // ===== Adding/Removing Instances =====
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetChangesInActiveList(ref List<MachineInstanceRef<T>> active)
    {
        // An existing list is left as is and false is returned while nothing was built or erased;
        // otherwise the list is created or cleared and refilled with every active slot, and true
        // is returned.
        if (active != null && !hasBuiltOrErased)
            return false;
        if (active == null)
            active = new List<MachineInstanceRef<T>>();
        else
            active.Clear();
        for (int i = 0; i < curCount; i++)
        {
            if (IsActive[i])
                active.Add(new MachineInstanceRef<T>(this, i, GetCommonInfo(i).myMachineId));
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef<T> Add(ref T newObj)
    {
        // Keeps the machine id already stored in the struct.
        return Add(ref newObj, newObj.GetCommonInfoRef(ref newObj).myMachineId);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual MachineInstanceRef<T> Add(ref T newObj, uint newID)
    {
        // The id is written into the struct before it is stored, and the slot's visuals are reset
        // so no earlier occupant's visuals stay attached.
        int index = TakeFreeIndex();
        newObj.GetCommonInfoRef(ref newObj).myMachineId = newID;
        myArray[index] = newObj;
        visualsList[index] = default;
        IsActive[index] = true;
        InstancesBounds[index] = newObj.GetMyGridInfo().GetBounds();
        // -1 when the instance's definition is not in allMyResTypes.
        IndexAmongMyType[index] = allMyResTypes.IndexOf(newObj.myDef);
        allUsedIndices.Add(index);
        MarkCountChange();
        return new MachineInstanceRef<T>(this, index, newID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Destroy(int index, uint instance, bool showEraseAnimation = true)
    {
        // Stale or mismatched refs are ignored. The definition is told the slot index before
        // OnDeconstruct runs.
        if (!VerifyIndex(index, instance))
            return;
        ref T inst = ref myArray[index];
        if (inst.myDef != null)
        {
            inst.myDef.instanceIndex = index;
            inst.myDef.OnDeconstruct(ref inst);
        }
        RemoveVisuals(index, showEraseAnimation);
        // Walks backward so removing an entry does not shift ones still to be checked; each
        // occurrence of the index is removed.
        for (int i = IndicesVisibleNow.Length - 1; i >= 0; i--)
        {
            if (IndicesVisibleNow[i] == index)
                IndicesVisibleNow.RemoveRange(i, 1);
        }
        IsActive[index] = false;
        IndexAmongMyType[index] = -1;
        // The slot is cleared and put back in unusedIndices; MarkCountChange with isErase set then
        // flags ports and markers for rebuild.
        myArray[index] = default;
        unusedIndices.Add(index);
        allUsedIndices.Remove(index);
        MarkCountChange(true);
    }

    // ===== Fetching Instances =====
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref T GetIndex(int index)
    {
        // No validation; the ref points into myArray and may refer to an inactive slot.
        return ref myArray[index];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BuilderInfo GetBuilderInfo(int index)
    {
        return myArray[index].myDef;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetStreamedInstance(int index, out IStreamedMachineInstance outlineable)
    {
        // Succeeds only for an active slot that currently has visuals.
        if (IsValidIndex(index) && visualsList[index].hasVisuals)
        {
            outlineable = visualsList[index];
            return true;
        }
        outlineable = null;
        return false;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsValidIndex(in int index)
    {
        return index >= 0 && index < curCount && IsActive[index];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool VerifyIndex(int index, uint instanceId)
    {
        // Both the slot and the id must match: a slot freed and refilled by a machine with a new
        // id fails for refs holding the old id.
        return IsValidIndex(index) && GetCommonInfo(index).myMachineId == instanceId;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfo(int index)
    {
        return ref myArray[index].GetCommonInfoRef(ref myArray[index]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfo(int index)
    {
        return ref myArray[index].GetGridInfoRef(ref myArray[index]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfo(int index)
    {
        return ref myArray[index].GetPowerInfoRef(ref myArray[index]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetInventory(int index, int inventoryNum)
    {
        // Indexes into the stored inventory array with no range check on inventoryNum.
        return ref GetCommonInfo(index).resourceInventories[inventoryNum];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory[] GetInventoriesList(int index)
    {
        return ref GetCommonInfo(index).resourceInventories;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshInventoryState(int index)
    {
        myArray[index].RefreshInventoryState();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(int index, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        ref T inst = ref myArray[index];
        V def = inst.myDef;
        // The definition's validation delegate takes precedence over the struct's own method, as
        // in BaseUpdate.
        if (def != null && def.ValidateAddResourcesFunc != null)
            return def.ValidateAddResourcesFunc(ref inst, resId, inventoryIndex, out slotNum, validationType);
        return inst.ValidateAddResources(resId, inventoryIndex, out slotNum, validationType);
    }

    // Cheeky way to avoid overriding
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref U GetTyped<U> (int index) where U : struct, IMachineInstance<U>
    {
        // Throws InvalidCastException when U is not T; otherwise the same array element is
        // returned as a ref U, with no copy.
        if (typeof(U) != typeof(T))
            throw new InvalidCastException($"{typeof(T).Name} list holds no {typeof(U).Name}");
        return ref Unsafe.As<T, U>(ref myArray[index]);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IUntypedMachineInstance GetReadonlyUntyped(int index)
    {
        // Converting the struct to an interface boxes a copy, so changes through the result do not
        // reach myArray.
        return myArray[index];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SortById(int index1, int index2)
    {
        // Comparer over slot indices that orders them by the machine ids stored in those slots.
        return GetCommonInfo(index1).myMachineId.CompareTo(GetCommonInfo(index2).myMachineId);
    }

    // Assumes player built index are first
    // For manipulating specific lists of machines, must give it a function which operates on each element
    // This is an example of a higher-order function.
    public delegate void MyEarlyOutFunction(ref T val, out bool earlyOut);
    /// <summary>
    /// Stops after the call that sets earlyOut; the remaining slots are not visited.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunFunctionOnAllActive(MyEarlyOutFunction func)
    {
        for (int i = 0; i < curCount; i++)
        {
            if (!IsActive[i])
                continue;
            func(ref myArray[i], out bool earlyOut);
            if (earlyOut)
                return;
        }
    }

    public delegate void MyFunction(ref T val);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunFunctionOnAllActive(MyFunction func)
    {
        for (int i = 0; i < curCount; i++)
        {
            if (IsActive[i])
                func(ref myArray[i]);
        }
    }
    /// <summary>
    /// Allocates a new index list on each call and visits active slots in machine id order.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunFunctionOnAllActiveInOrder(MyFunction func)
    {
        List<int> indices = new List<int>();
        for (int i = 0; i < curCount; i++)
        {
            if (IsActive[i])
                indices.Add(i);
        }
        indices.Sort(SortById);
        foreach (int index in indices)
            func(ref myArray[index]);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetPlayerBuiltCount()
    {
        int count = 0;
        // Counts active slots from preBuiltCount on; with curCount 10, preBuiltCount 4 and slot 6
        // inactive, the result is 5.
        for (int i = preBuiltCount; i < curCount; i++)
        {
            if (IsActive[i])
                count++;
        }
        return count;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetCurrentArrayCount()
    {
        return curCount;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void IncrementPreBuiltCount()
    {
        preBuiltCount++;
    }
    /// <summary>
    /// Reads the stored hasValidPower, which only UpdatePowerStatus refreshes, during BaseUpdate.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsAnyPowered()
    {
        for (int i = 0; i < curCount; i++)
        {
            if (IsActive[i] && GetPowerInfo(i).hasValidPower)
                return true;
        }
        return false;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetPlayerBuiltCount(BuilderInfo info)
    {
        int count = 0;
        for (int i = preBuiltCount; i < curCount; i++)
        {
            // The definition is compared by reference to info.
            if (IsActive[i] && myArray[i].myDef == info)
                count++;
        }
        return count;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsPlayerBuiltAmountGreaterThanOrEqualTo(BuilderInfo info, int amount)
    {
        return GetPlayerBuiltCount(info) >= amount;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsPlayerBuiltAreaGreaterThanOrEqualTo(BuilderInfo.SnapObjectType allowedObjectTypes, int voxelArea)
    {
        // Sums the x times z footprint of active player-built instances whose object type shares a
        // flag with allowedObjectTypes; rotated sizes of 2x3 and 4x1 give an area of 10.
        int area = 0;
        for (int i = preBuiltCount; i < curCount; i++)
        {
            V def = IsActive[i] ? myArray[i].myDef : null;
            if (def == null || (def.objectType & allowedObjectTypes) == 0)
                continue;
            Vector3Int size = GetGridInfo(i).rotatedDimensions;
            area += size.x * size.z;
        }
        return area >= voxelArea;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetCurrentMachinesPlayingAudioCount()
    {
        return curMachinesPlayingAudio;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    bool IMachineList.IsValidIndex(in int index)
    {
        return IsValidIndex(index);
    }
    
    #region IMachineList
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineList.MarkRotation(in GenericMachineInstanceRef instRef, in int newYaw)
    {
        MarkRotation(instRef, newYaw);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineList.MarkHologramChange(in GenericMachineInstanceRef machineRef)
    {
        MarkHologramChange(machineRef);
    }
    #endregion
    
    
    public bool contributesToMusicIntensity;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public JobHandle ScheduleCalculateVisibility(NativeArray<bool> isChunkColumnVisible, NativeArray<bool> isCurrentlyVisible, NativeList<int> currentlyVisibleIndices)
    {
        // Without a manager the grid size is 0, and AreBoundsVisible then treats every active
        // instance as visible.
        int columnsX = sourceDef != null && sourceDef.manager != null ? sourceDef.manager.chunkColumnsX : 0;
        int columnsZ = sourceDef != null && sourceDef.manager != null ? sourceDef.manager.chunkColumnsZ : 0;
        // The job runs over curCount slots and is completed at once, so the main thread can read
        // the mask straight away; the returned handle is already complete. isCurrentlyVisible must
        // hold at least curCount entries.
        JobHandle handle = new CalculateVisibilityJob
        {
            IsActive = IsActive.AsArray(),
            IsChunkVisible = isChunkColumnVisible,
            InstancesBounds = InstancesBounds.AsArray(),
            IsCurrentlyVisible = isCurrentlyVisible,
            VoxelXNum = columnsX,
            VoxelZNum = columnsZ
        }.Schedule(curCount, default);
        handle.Complete();
        currentlyVisibleIndices.Clear();
        for (int i = 0; i < curCount; i++)
        {
            if (isCurrentlyVisible[i])
                currentlyVisibleIndices.Add(i);
        }
        return handle;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public JobHandle ScheduleVisibleIndicesChanges(NativeArray<bool> isCurrentlyVisible, NativeList<int> previouslyVisibleIndices, NativeList<int> currentlyVisibleIndices, NativeList<int> addedIndices, NativeList<int> removedIndices, JobHandle inputDependency)
    {
        // Outputs are appended to, not cleared. With previous 1, 3 and 5 and current 3 and 6,
        // slots 1 and 5 are removed and 6 is added; an index past the mask's length also counts as
        // removed.
        inputDependency.Complete();
        HashSet<int> previous = new HashSet<int>();
        for (int i = 0; i < previouslyVisibleIndices.Length; i++)
        {
            int index = previouslyVisibleIndices[i];
            previous.Add(index);
            if (index >= isCurrentlyVisible.Length || !isCurrentlyVisible[index])
                removedIndices.Add(index);
        }
        for (int i = 0; i < currentlyVisibleIndices.Length; i++)
        {
            if (!previous.Contains(currentlyVisibleIndices[i]))
                addedIndices.Add(currentlyVisibleIndices[i]);
        }
        return inputDependency;
    }
}

/// <summary>
/// Works out each simulation slot's position among instances of its type, given counts per type and
/// slot indices grouped by type in type order.
/// </summary>
[BurstCompile]
public struct OrderSimulationIndicesByType : IJob
{
    public NativeArray<int> CountByType;
    public NativeArray<int> TypeStartIndex;
    public NativeArray<int> SimulationIndicesToUpdate;

    public NativeArray<int> IndexAmongMyType;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute()
    {
        // Prefix sum of the counts: counts 2 and 3 give start indices 0 and 2.
        int start = 0;
        for (int type = 0; type < CountByType.Length; type++)
        {
            TypeStartIndex[type] = start;
            start += CountByType[type];
        }
        int curType = 0;
        for (int i = 0; i < SimulationIndicesToUpdate.Length; i++)
        {
            // Moves to the next type once i passes the current type's range; it stops at the last
            // type, so extra entries count as part of it.
            while (curType < CountByType.Length - 1 && i >= TypeStartIndex[curType] + CountByType[curType])
                curType++;
            // With counts 2 and 3, entries 0 to 4 get per-type indices 0, 1, 0, 1, 2.
            IndexAmongMyType[SimulationIndicesToUpdate[i]] = i - TypeStartIndex[curType];
        }
    }
}

/// <summary>
/// Sets IsActive for each listed index to whether that index appears in ActiveIndices, using a
/// linear search, so the cost is the product of the two lengths.
/// </summary>
[BurstCompile]
public struct MarkActiveIndicesJob : IJob
{
    [ReadOnly]
    public NativeArray<int> ActiveIndices;
    [ReadOnly]
    public NativeArray<int> IndicesToUpdate;

    public NativeArray<bool> IsActive;
    public int MachineCount;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute()
    {
        for (int i = 0; i < IndicesToUpdate.Length; i++)
        {
            int index = IndicesToUpdate[i];
            // Indices outside 0 to MachineCount-1 are skipped and their flags left unchanged.
            if (index < 0 || index >= MachineCount)
                continue;
            bool active = false;
            for (int j = 0; j < ActiveIndices.Length && !active; j++)
                active = ActiveIndices[j] == index;
            IsActive[index] = active;
        }
    }
}

/// <summary>
/// Appends one world matrix, and optionally one variation vector, for each mesh-visible instance to
/// the output buffers.
/// </summary>
[BurstCompile]
public struct AppendMatrixAndVariationDataToBuffer : IJob
{
    // ==== INPUT ====
    // Vars I consistently need regardless of variation
    [ReadOnly]
    public NativeArray<float4x4> WorldMatrices;
    // ==== OUTPUT ====
    [ReadOnly]
    public NativeArray<InstanceToRenderInformation> RenderingInformation;
    public NativeList<float4x4> OutputMatrices;
    public NativeList<Vector4> OutputVariation;
    public int NumberOfWorldMatricesPerInstance;
    public int MatrixIndex;
    public VariationIndex MeshVariationIndex;
    public bool HasVariationBuffer;
    public bool UseVariationBufferOverride;
    public bool HideMeshes;
    public bool CheckVariation;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsMeshVisible(int index)
    {
        // Visible when meshes are not hidden, the instance is marked visible and, if
        // CheckVariation is set, its variation matches MeshVariationIndex.
        return !HideMeshes && RenderingInformation[index].isVisible
            && (!CheckVariation || RenderingInformation[index].variationIndex == MeshVariationIndex);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute()
    {
        for (int i = 0; i < RenderingInformation.Length; i++)
        {
            if (!IsMeshVisible(i))
                continue;
            // World matrices are laid out in blocks per instance: with 3 per instance and
            // MatrixIndex 1, instance 4 reads element 13.
            OutputMatrices.Add(WorldMatrices[i * NumberOfWorldMatricesPerInstance + MatrixIndex]);
            // The variation index is stored in x as a number; the other components are zero.
            if (HasVariationBuffer)
                OutputVariation.Add(new Vector4((int)RenderingInformation[i].variationIndex, 0f, 0f, 0f));
        }
    } // Should copy, use world matrix
}
/// <summary>
/// Builds every world matrix of one instance from its baked position and yaw times its local
/// matrices, and sets its render variation.
/// </summary>
[BurstCompile]
public struct ComputeTransformMatricesAndSetVariantIndexJob : IJobFor
{
    [ReadOnly]
    public NativeArray<float4x4> CurrentLocalMatrices;
    [ReadOnly]
    public NativeArray<int> DynamicLocalMatrixIndex;
    [ReadOnly]
    public NativeArray<MachineMatrices.MatrixInstData> BakedMatrixData;
    public NativeArray<float4x4> CurrentWorldMatrices;
    public NativeArray<InstanceToRenderInformation> RenderingInformation;
    public int NumberOfWorldMatricesPerInstance;
    public int NumberOfLocalMatricesPerInstance;
    public bool ShouldSetVariantIndexToNone;
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static quaternion GetRotation(int eulerYRot)
    {
        // Yaw-only rotation about the y axis from whole degrees.
        return Quaternion.Euler(0f, eulerYRot, 0f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute(int index)
    {
        MachineMatrices.MatrixInstData data = BakedMatrixData[index];
        Matrix4x4 baseMatrix = Matrix4x4.TRS(data.position, Quaternion.Euler(0f, data.yawRotation, 0f), Vector3.one);
        for (int j = 0; j < NumberOfWorldMatricesPerInstance; j++)
        {
            // Local matrices start at DynamicLocalMatrixIndex[index]; world slots past the local
            // count use identity. With 3 world and 2 local matrices, slot 2 gets the base matrix
            // alone.
            Matrix4x4 localMatrix = j < NumberOfLocalMatricesPerInstance ? (Matrix4x4)CurrentLocalMatrices[DynamicLocalMatrixIndex[index] + j] : Matrix4x4.identity;
            CurrentWorldMatrices[index * NumberOfWorldMatricesPerInstance + j] = baseMatrix * localMatrix;
        }
        InstanceToRenderInformation info = RenderingInformation[index];
        // Machines with no variations get VariationIndex.None; others keep the baked variation.
        info.variationIndex = ShouldSetVariantIndexToNone ? VariationIndex.None : data.variationIndex;
        RenderingInformation[index] = info;
    }
}

[BurstCompile]
public struct UpdateSimulationToVisualIndexJob : IJob
{
    public NativeList<int> SimulationIndexToVisualIndex;
    public NativeList<int> AddedMapIndices;
    public int CurrentSimulationCount;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute()
    {
        // Pads the mapping with -1 up to the simulation count, so every slot below curCount can be
        // indexed.
        while (SimulationIndexToVisualIndex.Length < CurrentSimulationCount)
            SimulationIndexToVisualIndex.Add(-1);
        for (int i = 0; i < AddedMapIndices.Length; i++)
        {
            int index = AddedMapIndices[i];
            // Each added index maps to itself; negative or out-of-range values are skipped.
            if (index >= 0 && index < SimulationIndexToVisualIndex.Length)
                SimulationIndexToVisualIndex[index] = index;
        }
    }
}
[BurstCompile]
public struct RemoveDuplicateIndicesJob : IJob
{
    public NativeList<int> Indices;
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute()
    {
        // Stable in-place compaction: each value is kept only if it is not already in the kept
        // prefix, so 4, 2, 4, 7, 2 becomes 4, 2, 7.
        int write = 0;
        for (int read = 0; read < Indices.Length; read++)
        {
            int value = Indices[read];
            bool seen = false;
            for (int k = 0; k < write && !seen; k++)
                seen = Indices[k] == value;
            if (!seen)
                Indices[write++] = value;
        }
        // The tail beyond the kept values is cut off, leaving only the unique prefix.
        Indices.RemoveRange(write, Indices.Length - write);
    }
}


/// <summary>
/// Marks each slot visible when it is active and the chunk column holding its bounds centre is
/// visible.
/// </summary>
[BurstCompile]
public struct CalculateVisibilityJob : IJobFor
{
    // Inputs
    [ReadOnly]
    public NativeArray<bool> IsActive;
    [ReadOnly]
    public NativeArray<bool> IsChunkVisible;
    [ReadOnly] 
    public NativeArray<InstanceAABB> InstancesBounds;
    
    // Outputs
    public NativeArray<bool> IsCurrentlyVisible;
	
    public int VoxelXNum;
    public int VoxelZNum;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute(int index)
    {
        // Slots beyond IsActive's length come out not visible.
        IsCurrentlyVisible[index] = index < IsActive.Length && IsActive[index] && AreBoundsVisible(index);
    }

    // Is bounds visible via frustrum culling
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AreBoundsVisible(int index)
    {
        // With no chunk data or an empty grid, every bound counts as visible.
        if (!IsChunkVisible.IsCreated || IsChunkVisible.Length == 0 || VoxelXNum <= 0 || VoxelZNum <= 0)
            return true;
        Vector3 center = InstancesBounds[index].center;
        // The half-grid offset puts the world origin in the middle of the grid: with VoxelXNum 8,
        // a centre half a chunk below zero gives -1 + 4 = column 3.
        int x = Mathf.FloorToInt(center.x / MachineManager.CHUNK_SIZE) + VoxelXNum / 2;
        int z = Mathf.FloorToInt(center.z / MachineManager.CHUNK_SIZE) + VoxelZNum / 2;
        // Centres outside the grid count as not visible.
        if (x < 0 || z < 0 || x >= VoxelXNum || z >= VoxelZNum)
            return false;
        // Chunk columns are stored row by row along x, so column (x, z) is at x + z * VoxelXNum.
        int chunk = x + z * VoxelXNum;
        return chunk < IsChunkVisible.Length && IsChunkVisible[chunk];
    }
}
