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
public class MachineInstanceList<T, V> : ITypedMachineList<T>, IMachineList where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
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
    /// Every member body here throws; only the signatures and the field declarations carry the
    /// rules, so the comments below are drawn from types, modifiers and the notes already present.
    /// </summary>
    public NativeList<InstanceAABB> InstancesBoundsProperty { [MethodImpl(MethodImplOptions.NoInlining)] get { throw null; } }
    public List<NativeArray<MachineMatrices.MatrixInstData>> MachineTypeMatrices;
	
    // Index for each instance amongst instances of the same type
    public NativeList<int> IndexAmongMyType;
	
    // Whether each instance is active
    public NativeList<bool> IsActive;
    /// <summary>
    /// Counts every slot in myArray that has been used, active or not, so inactive entries recorded
    /// in unusedIndices still fall below curCount.
    /// </summary>
    public int curCount; // Count of all machine instances (active or not) of machines of type T.
    
    /// <summary>
    /// A HashSet holds each free slot at most once, so a slot index can never be handed out twice
    /// by a duplicate entry.
    /// </summary>
    public HashSet<int> unusedIndices; // Any indices that are inactive, which are ready to 'spawn' or 'activate'
    
    public int ResourceTypeCount { [MethodImpl(MethodImplOptions.NoInlining)] get { throw null; } }

    // ===== Serialized Definition-Based Config =====
    [SerializeField] public V sourceDef;
    /// <summary>
    /// Stays false for a machine type with a single variant even if that variant uses power, so
    /// reading it alone cannot answer whether a machine needs power.
    /// </summary>
    [SerializeField] public bool canEverUsePower; // Will only be true if this machine type may have more than 1 variant and at least one of the variants can use power.
    public virtual bool SetVariantIndexToNone { [MethodImpl(MethodImplOptions.NoInlining)] get { throw null; } }

    [SerializeField] public bool hasAudioUpdates;

    
    /// <summary>
    /// One list holds a single machine type, so this enum is the same for every instance in
    /// myArray.
    /// </summary>
    public MachineTypeEnum typeEnum;
    public Vector3 playerPos;
    /// <summary>
    /// The has- and -Rebuilt flags below are per-frame change markers; they describe what happened
    /// since they were last reset, not the current state.
    /// </summary>
    public bool hasRotated;
    public bool hasChangedHologram;
    public bool hasBuiltOrErased;
    public bool hasUpdatedVisibility;
    public bool mapIndicesRebuilt;
    public bool colIndicesRebuilt;
    public bool occlusionIndicesRebuilt;
    public bool needsToRebuildMapMarkers;
    /// <summary>
    /// A HashSet, so marking the same port type for rebuild several times in a frame adds it only
    /// once.
    /// </summary>
    public HashSet<PortType> portTypesToRebuild;
    
    /// <summary>
    /// Definitions whose resources and meshes need loading for this machine type.
    /// </summary>
    [SerializeField] public List<V> allMyResTypes; // List of the definitions that need loading

    public List<int> sharedMapMachineTypes;
    /// <summary>
    /// Holds the GPUI update modes this machine type may use, so a mode picked for an update has to
    /// be one of these.
    /// </summary>
    public GPUI_Manager.MachineGpuiUpdateType validUpdateModes;

    /// <summary>
    /// How often the visuals of this machine type are refreshed.
    /// </summary>
    public VisualsUpdateFrequency updateFrequency;
    public HashSet<PortType> portTypes;
    public PortTypesUpdate isFullPortsUpdate;
    
    /// <summary>
    /// The four lists split GPUI data into static or dynamic meshes, each once for the world view
    /// and once for the map view.
    /// </summary>
    [SerializeField] public List<GPUI_Manager.DataForGPUI> staticGpuiForMachineType;
    [SerializeField] public List<GPUI_Manager.DataForGPUI> dynamicGpuiForMachineType;
    [SerializeField] public List<GPUI_Manager.DataForGPUI> staticMapGpuiForMachineType;
    [SerializeField] public List<GPUI_Manager.DataForGPUI> dynamicMapGpuiForMachineType;

    /// <summary>
    /// Indexed in parallel with myArray, so adding, removing or copying an instance has to keep
    /// both arrays in step.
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
    /// Readonly only fixes the reference; the list contents can still be changed.
    /// </summary>
    public readonly List<int> _sortedIndices;

    /// <summary>
    /// Compared with playerPos to decide whether player distances need recomputing.
    /// </summary>
    public Vector3 lastPlayerPos;

    /// <summary>
    /// One stack of pooled visuals per pool slot, so a reused visual comes back in last-in,
    /// first-out order.
    /// </summary>
    public Stack<MachineVisuals<T, V>>[] visualsPools;
    /// <summary>
    /// A distance threshold in world units that gates recomputing player distances; the comparison
    /// itself is not shown.
    /// </summary>
    public const float DIST_THRESHOLD_FOR_PLAYER_DIST_RECALC = 9;
    
    /// <summary>
    /// Per-frame switches; both need setting again each frame before the update runs.
    /// </summary>
    public bool shouldUpdatePlayerDistThisFrame;
    public bool shouldRunVisUpdateFuncsThisFrame;
    public bool usesPrefabInstances;

    /// <summary>
    /// Backs GetCurrentMachinesPlayingAudioCount.
    /// </summary>
    public int curMachinesPlayingAudio;

    /// <summary>
    /// Returns the definition as the untyped IMachineDefinition so code holding only IMachineList
    /// can reach it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IMachineDefinition GetSourceDef() { throw null; }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose() { throw null; }
    
    #region SaveLoad
    // SAVE
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveAllInInstanceOrder(SaveState saveData) { throw null; }
    
    /// <summary>
    /// SaveAllInInstanceOrder is a separate method, so this one is not promised to save in instance
    /// order.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveAll(SaveState saveData) { throw null; }
        
    /// <summary>
    /// The instance is passed by ref to skip copying the struct; this helper builds the save record
    /// for one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SaveState.BuildableSaveData SaveStateDataHelper(ref T inst, SaveState saveState) { throw null; }
    #endregion

    // ===== Initialize visual streaming and the instance array =====
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Init(V machineDef) { throw null; }
    /// <summary>
    /// Virtual so each machine type can load its own resources and meshes.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void InitResourcesAndMeshes() { throw null; }
    
    // ===== Sim Update =====

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePlayerPos() { throw null; }
    
    /// <summary>
    /// isRefresh and shouldElapseTime are separate flags, so a refresh can run without time
    /// passing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateAll(bool shouldElapseTime, bool isRefresh) { throw null; }
    
    /// <summary>
    /// Works on the instance in place through ref, so changes go straight into myArray.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BaseUpdate(ref T curInst, bool shouldElapseTime, bool isRefresh) { throw null; }

    /// <summary>
    /// Checks whether a simulation index has a visual index yet.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ContainsSimulationToVisualIndex(int itemIndex) { throw null; }

    /// <summary>
    /// Returns false when the simulation index has no visual index.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGetVisualIndex(int itemIndex, out int index) { throw null; }

    /// <summary>
    /// The index goes into NeedRebuiltCollision, which may then hold duplicates.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkCollisionForRebuild(int itemIndex) { throw null; }
    
    // Note: This API is only applicable to machines without multiple dynamic and static world matrices
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkRotation(in GenericMachineInstanceRef instRef, in int newYaw) { throw null; }

    /// <summary>
    /// Takes the array of all machine lists, since other machine types can make this one's map
    /// markers stale.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckIfMapNeedsRefresh(ref IMachineList[] typedMachineList) { throw null; }

    /// <summary>
    /// Virtual so machine types with ports can say when their ports need updating.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual bool NeedsToUpdatePorts() { throw null; }
    
    // Other machine types may need to update visualization when this machine is placed or removed.
    // For example, a port (track or ingredient) may be used as a map ingredient or as an unplaceable port.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetFlagForMapRefresh() { throw null; }

    /// <summary>
    /// Returns a bool, presumably whether the shared marker list changed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UpdateSharedMapMarkerList(HashSet<GPUInstancer.GPUInstancerPrefabPrototype> curSet, List<int> list) { throw null; }

    // Refresh the resource arrays, static matrix, and visibility.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshListRefs() { throw null; }

    /// <summary>
    /// Checks whether this machine type has ports of the given type.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasPorts(PortType type) { throw null; }

    /// <summary>
    /// Queues the port type in portTypesToRebuild.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkPortsForRebuild(PortType type) { throw null; }
    
    /// <summary>
    /// Indicate that some instance of this machine list was just deleted or created.
    /// Used by the rebuilding ports and map markers function
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkCountChange(bool isErase = false) { throw null; }
    
    /// <summary>
    /// Takes a generic ref so the call also works through IMachineList.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkHologramChange(in GenericMachineInstanceRef machineRef) { throw null;}

    /// <summary>
    /// The three arrays are visibility outputs for map, world and collider; changedIndices gets the
    /// added and removed indices.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ScheduleVisibilityCalculationJobs(NativeArray<bool> isMapVisible, NativeArray<bool> isVisible, NativeArray<bool> isColliderVisible, ref VisibilityData changedIndices) { throw null; }

    /// <summary>
    /// Schedules jobs that rebuild the index lists from the visibility results.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ScheduleUpdateIndicesJobs(ref VisibilityData changedIndices) { throw null; }

    // Transfer data from this list to the visualization data list, which call the OnStatusChanged methods of each visual.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SynchronizeVisualChanges(bool forceRebuildMaps, bool forceRebuildOcclusion, ref VisibilityData changedIndices) { throw null; }
    
    // Copy movable colliders matrices to a new MachineInstanceList being constructed at the time,
    // ensuring the instances are in the same order
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void AddCollider(int addedColliderIndex, Span<Matrix4x4> worldMatrices) { throw null; }

    /// <summary>
    /// addInstance chooses between setting visuals up for added items and only resyncing them.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SyncVisualsToSortedIndices(NativeList<int> indicesList, NativeList<int> addedItems, NativeList<int> deletedItems, bool addInstance = true) { throw null; }

    /// <summary>
    /// Resyncs this list's visuals lists from another list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResyncVisualsLists(IMachineList src) { throw null;}

    // Removes one machines visuals
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearPrefabInstance(ref StreamedMachineData<T, V> visData, ref T inst) { throw null;}
    /// <summary>
    /// showEraseAnim is false by default, so an erase animation plays only when asked for.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveVisuals(int instIndex, bool showEraseAnim = false) { throw null; }
    
    /// <summary>
    /// A maxStepSize of -1 is the default and marks that no step size was given.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PrepoolVisuals(int indexAmongMyType, int maxToPreAllocate, int maxStepSize = -1) { throw null; }

    // Removes all machines' visuals
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearAllVisuals() { throw null; }
    
    /// <summary>
    /// Returns the visuals index for the instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SetupVisualsDataStruct(in int instIndex) { throw null; }

    /// <summary>
    /// Needs a visuals index from SetupVisualsDataStruct.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupVisualsInstance(in int instIndex, in int visualsIndex) { throw null; }

    // Add items to the visuals array inside the visuals MachineList
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupVisuals(in int instIndex, bool addInstance = true) { throw null; }
    /// <summary>
    /// Virtual so each machine type builds its own streamed data.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual ITypedStreamedMachineInstance<T, V> GenerateData(int instIndex) { throw null; }
    
    /// <summary>
    /// Virtual so each machine type fills the matrices in localDynamicMatrices.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateGpuiFunction(ref T curInst, ref StreamedMachineData<T, V> visData, float dt, GPUI_Manager.MachineGpuiUpdateType updateMode, Span<Matrix4x4> localDynamicMatrices) {  throw null; }

    // The visibility scheduled to run this frame. Then continually causes periodic, batched updates to run as machines
    // in the GPUInstancer manager's arrays come into view.
    // Performs a periodic (every VertexCostAlg.GPUI_UPDATE_FREQUENCY frames) update or one update when turned on
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void ScheduleJobsToPushGPUData(V resourceType, GPUI_Manager.MachineGpuiUpdateType updateMode, ref StreamedMatrixData streamedMatrixData, NativeArray<JobHandle> inputDependencies) { throw null; }

    /// <summary>
    /// Virtual so each machine type fills the matrices in worldMatrices.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateGpuiFunctionWorldMatrices(ref T curInst, ref StreamedMachineData<T, V> visData, GPUI_Manager gpuiMan, GPUI_Manager.MachineGpuiUpdateType updateMode, Span<Matrix4x4> worldMatrices) { throw null; }

    // GPUI
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateHologramAnims(in float dt) { throw null; }

    /// <summary>
    /// Virtual so each machine type can pick its own update mode.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual GPUI_Manager.MachineGpuiUpdateType DetermineUpdateMode() { throw null; }

    /// <summary>
    /// The update mode is passed by ref and can be narrowed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearMeshesAndConstrainUpdateFlags(ref GPUI_Manager.MachineGpuiUpdateType updateMode) { throw null; }

    /// <summary>
    /// Virtual so each machine type can run its own local updates.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RunLocalUpdates(float dt, ref VisibilityData changedIndices, ref LocalMatrixUpdateData updateData) { throw null; }
    
    // Computes GPUI update jobs to recompute matrices as needed, populate the list of dirty ones, and trigger updates
    // to the GPUI managers to push the matrix changes.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ScheduleComputeMatrices(ref LocalMatrixUpdateData updateData, NativeList<JobHandle> inputDependencies) { throw null; }
    
    /// <summary>
    /// Takes job handles so the GPU push runs only after the matrix jobs have finished.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SchedulePushGPUData(ref LocalMatrixUpdateData updateData, NativeArray<JobHandle> inputDependencies) { throw null; }
    
    /// <summary>
    /// Virtual so each machine type can run its own world matrix update.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RunWorldMatrixVisualUpdate(float dt, ref VisibilityData changedIndices, ref LocalMatrixUpdateData updateData) { throw null; }
    
    /// <summary>
    /// Virtual so each machine type can run its own local matrix update.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RunLocalMatrixVisualUpdate(float dt, ref VisibilityData changedIndices, ref LocalMatrixUpdateData localMatrixUpdateData) { throw null; }

    /// <summary>
    /// Updates the instance's power status in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePowerStatus(ref T curInst) { throw null; }

    /// <summary>
    /// The IMachineList overload sits beside the typed overload for callers that hold only the
    /// interface.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyVisuals(IMachineList target) { throw null; }

    /// <summary>
    /// The typed overload copies the visuals into a new list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyVisuals(MachineInstanceList<T, V> newList) { throw null; }

    /// <summary>
    /// keepVisualsData and skipVisualDataCopy look opposite in name; check what each overload does
    /// before swapping one call for the other.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyTo(IMachineList target, bool keepVisualsData) { throw null; }
    /// <summary>
    /// Virtual so a machine type can copy its own extra data.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void CopyTo(MachineInstanceList<T, V> newList, bool skipVisualDataCopy) { throw null; }

    // ===== Adding/Removing Instances =====
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetChangesInActiveList(ref List<MachineInstanceRef<T>> active) { throw null; }

    /// <summary>
    /// An overload without an ID for callers that don't supply one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef<T> Add(ref T newObj) { throw null; }
    
    /// <summary>
    /// Virtual so a machine type can hook into adding; the returned reference carries the ID.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual MachineInstanceRef<T> Add(ref T newObj, uint newID) { throw null; }

    /// <summary>
    /// The instance ID is passed so a destroy can be checked against the slot.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Destroy(int index, uint instance, bool showEraseAnimation = true) { throw null; }

    // ===== Fetching Instances =====
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref T GetIndex(int index) { throw null; }

    /// <summary>
    /// Returns the builder info of one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BuilderInfo GetBuilderInfo(int index) { throw null; }

    /// <summary>
    /// Returns false when the instance has no streamed instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetStreamedInstance(int index, out IStreamedMachineInstance outlineable) { throw null; }
    
    /// <summary>
    /// Checks whether an index can be used.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsValidIndex(in int index) { throw null; }

    /// <summary>
    /// Checks both the index and the instance ID.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool VerifyIndex(int index, uint instanceId) { throw null; }

    /// <summary>
    /// Returns a ref, so callers write straight into the instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfo(int index) { throw null; }

    /// <summary>
    /// Returns a ref to the instance's grid info.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfo(int index) { throw null; }

    /// <summary>
    /// Returns a ref to the instance's power info.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfo(int index) { throw null; }

    /// <summary>
    /// Returns a ref to one of the instance's inventories.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetInventory(int index, int inventoryNum) { throw null; }

    /// <summary>
    /// Returns a ref to the instance's inventory array.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory[] GetInventoriesList(int index) { throw null; }

    /// <summary>
    /// Refreshes the inventory state of one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshInventoryState(int index) { throw null; }

    /// <summary>
    /// Reports the slot found through slotNum.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(int index, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType) { throw null; }

    // Cheeky way to avoid overriding
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref U GetTyped<U> (int index) where U : struct, IMachineInstance<U> { throw null; }
    
    /// <summary>
    /// Gives read-only access without the generic type.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IUntypedMachineInstance GetReadonlyUntyped(int index) { throw null; }

    /// <summary>
    /// Comparison function for sorting indices by ID.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SortById(int index1, int index2) { throw null; }

    // Assumes player built index are first
    // For manipulating specific lists of machines, must give it a function which operates on each element
    // This is an example of a higher-order function.
    public delegate void MyEarlyOutFunction(ref T val, out bool earlyOut);
    /// <summary>
    /// The out flag earlyOut lets func stop the loop early.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunFunctionOnAllActive(MyEarlyOutFunction func) { throw null; }

    public delegate void MyFunction(ref T val);

    /// <summary>
    /// The plain overload visits every active instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunFunctionOnAllActive(MyFunction func) { throw null; }
    /// <summary>
    /// Visits active instances in order.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunFunctionOnAllActiveInOrder(MyFunction func) { throw null; }
    
    /// <summary>
    /// Counts player-built instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetPlayerBuiltCount() { throw null; }
    /// <summary>
    /// Returns the array count, which includes inactive slots.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetCurrentArrayCount() { throw null; }
    /// <summary>
    /// Moves the end of the pre-built range up by one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void IncrementPreBuiltCount() { throw null; }
    /// <summary>
    /// Checks whether any instance is powered.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsAnyPowered() { throw null; }
    /// <summary>
    /// Counts player-built instances that match info.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetPlayerBuiltCount(BuilderInfo info) { throw null; }
    /// <summary>
    /// Compares the player-built count with amount.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsPlayerBuiltAmountGreaterThanOrEqualTo(BuilderInfo info, int amount) { throw null; }
    /// <summary>
    /// Compares the player-built area with voxelArea.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsPlayerBuiltAreaGreaterThanOrEqualTo(BuilderInfo.SnapObjectType allowedObjectTypes, int voxelArea) { throw null; }

    /// <summary>
    /// Reads curMachinesPlayingAudio.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetCurrentMachinesPlayingAudioCount() { throw null; }
    /// <summary>
    /// Explicit interface implementation, reachable only through IMachineList.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    bool IMachineList.IsValidIndex(in int index) { throw null; }
    
    #region IMachineList
    /// <summary>
    /// Explicit implementation for callers that hold only the interface.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineList.MarkRotation(in GenericMachineInstanceRef instRef, in int newYaw) { throw null; }
    /// <summary>
    /// Explicit implementation for callers that hold only the interface.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineList.MarkHologramChange(in GenericMachineInstanceRef machineRef) { throw null; }
    #endregion
    
    
    /// <summary>
    /// Marks whether this machine type counts toward music intensity.
    /// </summary>
    public bool contributesToMusicIntensity;
    /// <summary>
    /// Returns a handle; callers must complete it before reading isCurrentlyVisible.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public JobHandle ScheduleCalculateVisibility(NativeArray<bool> isChunkColumnVisible, NativeArray<bool> isCurrentlyVisible, NativeList<int> currentlyVisibleIndices) { throw null; }
    /// <summary>
    /// Chained on inputDependency so the diff runs after visibility has been computed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public JobHandle ScheduleVisibleIndicesChanges(NativeArray<bool> isCurrentlyVisible, NativeList<int> previouslyVisibleIndices, NativeList<int> currentlyVisibleIndices, NativeList<int> addedIndices, NativeList<int> removedIndices, JobHandle inputDependency) { throw null; }
}

/// <summary>
/// Runs as one job on a single thread; the four arrays must hold per-type counts, start offsets,
/// indices and ranks.
/// </summary>
[BurstCompile]
public struct OrderSimulationIndicesByType : IJob
{
    /// <summary>
    /// Counts per type, paired with TypeStartIndex.
    /// </summary>
    public NativeArray<int> CountByType;
    public NativeArray<int> TypeStartIndex;
    public NativeArray<int> SimulationIndicesToUpdate;

    /// <summary>
    /// Output: the rank of each instance among instances of its own type.
    /// </summary>
    public NativeArray<int> IndexAmongMyType;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute() { throw null; }
}

/// <summary>
/// Marks IsActive for the given indices.
/// </summary>
[BurstCompile]
public struct MarkActiveIndicesJob : IJob
{
    /// <summary>
    /// Both inputs are read-only to the job, so other jobs may read them at the same time.
    /// </summary>
    [ReadOnly]
    public NativeArray<int> ActiveIndices;
    [ReadOnly]
    public NativeArray<int> IndicesToUpdate;

    /// <summary>
    /// Written by the job; MachineCount bounds it.
    /// </summary>
    public NativeArray<bool> IsActive;
    public int MachineCount;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute() { throw null; }
}

/// <summary>
/// Appends matrices and variation data to output buffers.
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
    /// <summary>
    /// The outputs are NativeLists, so they grow with each append.
    /// </summary>
    public NativeList<float4x4> OutputMatrices;
    public NativeList<Vector4> OutputVariation;
    /// <summary>
    /// Each instance can own several world matrices; MatrixIndex selects one of them.
    /// </summary>
    public int NumberOfWorldMatricesPerInstance;
    public int MatrixIndex;
    public VariationIndex MeshVariationIndex;
    public bool HasVariationBuffer;
    public bool UseVariationBufferOverride;
    /// <summary>
    /// HideMeshes and IsMeshVisible control which meshes get appended.
    /// </summary>
    public bool HideMeshes;
    public bool CheckVariation;

    /// <summary>
    /// Checks whether the mesh at index is visible.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsMeshVisible(int index) { throw null; }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute() { throw null; } // Should copy, use world matrix
}
/// <summary>
/// IJobFor, so each index runs on its own and can be scheduled in parallel.
/// </summary>
[BurstCompile]
public struct ComputeTransformMatricesAndSetVariantIndexJob : IJobFor
{
    /// <summary>
    /// The read-only inputs for computing transforms.
    /// </summary>
    [ReadOnly]
    public NativeArray<float4x4> CurrentLocalMatrices;
    [ReadOnly]
    public NativeArray<int> DynamicLocalMatrixIndex;
    [ReadOnly]
    public NativeArray<MachineMatrices.MatrixInstData> BakedMatrixData;
    /// <summary>
    /// Written at each index.
    /// </summary>
    public NativeArray<float4x4> CurrentWorldMatrices;
    public NativeArray<InstanceToRenderInformation> RenderingInformation;
    /// <summary>
    /// Sets how many world and local matrices each instance takes.
    /// </summary>
    public int NumberOfWorldMatricesPerInstance;
    public int NumberOfLocalMatricesPerInstance;
    public bool ShouldSetVariantIndexToNone;
    
    /// <summary>
    /// Static, and takes the yaw as an int Euler angle.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static quaternion GetRotation(int eulerYRot) { throw null; }

    /// <summary>
    /// Computes the transform of one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute(int index) { throw null; }
}

/// <summary>
/// Updates the simulation-to-visual index map from added map indices.
/// </summary>
[BurstCompile]
public struct UpdateSimulationToVisualIndexJob : IJob
{
    /// <summary>
    /// A NativeList, so it can grow up to CurrentSimulationCount.
    /// </summary>
    public NativeList<int> SimulationIndexToVisualIndex;
    public NativeList<int> AddedMapIndices;
    public int CurrentSimulationCount;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute() { throw null; }
}
/// <summary>
/// Removes duplicate indices from the list in place.
/// </summary>
[BurstCompile]
public struct RemoveDuplicateIndicesJob : IJob
{
    /// <summary>
    /// Changed in place.
    /// </summary>
    public NativeList<int> Indices;
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute() { throw null; }
}


/// <summary>
/// Computes visibility per instance in parallel.
/// </summary>
[BurstCompile]
public struct CalculateVisibilityJob : IJobFor
{
    // Inputs
    [ReadOnly]
    public NativeArray<bool> IsActive;
    /// <summary>
    /// Chunk visibility is read-only.
    /// </summary>
    [ReadOnly]
    public NativeArray<bool> IsChunkVisible;
    /// <summary>
    /// Read-only bounds of each instance.
    /// </summary>
    [ReadOnly] 
    public NativeArray<InstanceAABB> InstancesBounds;
    
    // Outputs
    public NativeArray<bool> IsCurrentlyVisible;
	
    /// <summary>
    /// The voxel grid size, used to find an instance's chunk.
    /// </summary>
    public int VoxelXNum;
    public int VoxelZNum;

    /// <summary>
    /// Writes visibility for one index.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Execute(int index) { throw null; }

    // Is bounds visible via frustrum culling
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AreBoundsVisible(int index) { throw null; }
}
