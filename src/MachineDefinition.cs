/*
 * Generic base for a machine type's definition asset, typed by its struct instance and by the
 * definition itself, so helpers can hand back the concrete subclass. RegisterWith must run first.
 * It stores the manager and instance list, copies the power settings, and lets subclasses apply
 * overrides, cache delegates and pick an audio function. BuildInstance then creates an instance
 * with its grid placement, inventories and power flag, and adds it to that list. The fresh-build,
 * load-from-save and replace paths all go through it. The delegate fields let subclasses plug in
 * per-instance logic. SaveInventories and LoadInventories convert inventories to and from network
 * slot arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class MachineDefinition<TInstance, TDefinition> : BuilderInfo, IMachineDefinition
    where TInstance : struct, IMachineInstance<TInstance, TDefinition>
    where TDefinition : MachineDefinition<TInstance, TDefinition>
{
    /// <summary>
    /// Delegates take the instance by ref, so implementations change the stored struct rather than
    /// a copy.
    /// </summary>
    public delegate void SimUpdateFunction(ref TInstance inst, float dt);
    public delegate bool ValidateAddResourcesFunction(ref TInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType);
    public delegate List<ResourceStack> ResourcesFunction(ref TInstance me);
    public delegate ref Inventory InventoryFunction(ref TInstance inst);
    public delegate void UpdateStateVisualsFunction(ref TInstance inst, Span<Matrix4x4> dynamicLocalMatrices, ref StreamedMachineData<TInstance, TDefinition> streamedData, float dt);
    public delegate void UpdateTransformsFunction(ref TInstance inst, ref StreamedMachineData<TInstance, TDefinition> streamedData);
    public delegate void SyncHologramTransformFunction(StreamedHologramData holo, ref GridInfo grid);
    public delegate void TransRotScaleFunction(ref TInstance inst, ref Matrix4x4 matrix);

    public class DelWrapper
    {
        public UpdateStateVisualsFunction UpdateStateVisualsFunc;
    }

    /// <summary>
    /// Slot count used in CreateInventories when no inventory sizes are configured.
    /// </summary>
    public const int DEFAULT_INVENTORY_SLOTS = 4;

    /// <summary>
    /// GetAddResourcesValidation uses the _2 setting for inventory index 2 and the _0 setting for
    /// every other index.
    /// </summary>
    public AddResourceValidationType addResourcesValidation_0;
    public AddResourceValidationType addResourcesValidation_2;
    public int slotLimiter_2 = -1;
    public MachineVisuals<TInstance, TDefinition> visualsPrefab;
    public Transform[] visualTransformsOfInterest;
    public int[] allLODVisualIndices;

    /// <summary>
    /// The NonSerialized fields are runtime state that Unity does not save with the asset; manager
    /// and machineList come from RegisterWith.
    /// </summary>
    [NonSerialized] public MachineManager manager;
    [NonSerialized] public MachineInstanceList<TInstance, TDefinition> machineList;
    [NonSerialized] public GameObject currentMachine;
    [NonSerialized] public DelWrapper UpdateDelWrapper;
    [NonSerialized] public SimUpdateFunction SimUpdateFunc;
    [NonSerialized] public ValidateAddResourcesFunction ValidateAddResourcesFunc;
    [NonSerialized] public ResourcesFunction GetAllResourcesOnDeconstructFunc;
    [NonSerialized] public InventoryFunction GetOutputInventoryFunc;
    [NonSerialized] public UpdateAudioStateFunction<TInstance, TDefinition> UpdateAudioStateFunc;
    [NonSerialized] public UpdateTransformsFunction UpdateTransformsFunc;
    [NonSerialized] public SyncHologramTransformFunction SyncHologramTransform;
    [NonSerialized] public TransRotScaleFunction TransRotScaleStreamedVisuals;
    /// <summary>
    /// Index of the last instance rotated through the generic RotateBy; -1 until then.
    /// </summary>
    [NonSerialized] public int instanceIndex = -1;

    [NonSerialized] FunctionContainerForMachineInstance<TInstance> _funcContainer;

    /// <summary>
    /// Made on first access through the overridable factory, then reused.
    /// </summary>
    public FunctionContainerForMachineInstance<TInstance> funcContainer => _funcContainer ??= CreateResourceContainerImplementation();

    /// <summary>
    /// Asks a default-valued instance for its type, so no built instance is needed.
    /// </summary>
    public MachineTypeEnum _MachineTypeEnum => default(TInstance).GetMachineType();

    /// <summary>
    /// The cast throws InvalidCastException unless this object is a TDefinition, which holds when a
    /// subclass names itself as TDefinition.
    /// </summary>
    public TDefinition ThisDef()
    {
        return (TDefinition)this;
    }

    #region OVERRIDABLES

    public virtual MachineInstanceList<TInstance, TDefinition> GenerateMachineList()
    {
        return new MachineInstanceList<TInstance, TDefinition>();
    }

    public virtual FunctionContainerForMachineInstance<TInstance> CreateResourceContainerImplementation()
    {
        return new FunctionContainerForMachineInstance<TInstance>();
    }

    public virtual void InitOverrideSettings()
    {
    }

    /// <summary>
    /// The base only links the instance to this definition; BuildInstance restores that link if an
    /// override leaves it null.
    /// </summary>
    public virtual void InitInstance(ref TInstance newInstance)
    {
        newInstance.myDef = ThisDef();
    }

    public virtual void CacheUpdateDelegates()
    {
    }

    /// <summary>
    /// Returning true makes RegisterWith install func as UpdateAudioStateFunc; the base returns
    /// false, leaving the field as it was.
    /// </summary>
    public virtual bool SetCustomAudioUpdateFunction(out UpdateAudioStateFunction<TInstance, TDefinition> func)
    {
        func = null;
        return false;
    }

    public virtual void InitStreamingDataFunctions(ref StreamedMachineData<TInstance, TDefinition> streamedData, ref TInstance inst)
    {
    }

    /// <summary>
    /// Overrides that skip the base call also skip InitStreamingDataFunctions.
    /// </summary>
    public virtual void OnStreamIn(ref StreamedMachineData<TInstance, TDefinition> streamedData, ref TInstance inst)
    {
        InitStreamingDataFunctions(ref streamedData, ref inst);
    }

    /// <summary>
    /// Runs after the instance is in the list; fresh builds pass empty save data.
    /// </summary>
    public virtual void OnBuild(MachineInstanceRef<TInstance> instRef, in SaveState.BuildableSaveData saveData)
    {
    }

    public virtual void OnDeconstruct(ref TInstance erasedInstance)
    {
    }

    public virtual void Register(MachineManager machineManager)
    {
        machineManager.RegisterMachineDefinition(this);
    }

    public virtual void RotateBy(ref TInstance inst, int amount)
    {
        ref GridInfo gridInfo = ref inst.GetGridInfoRef(ref inst);
        // Turns in quarter turns and wraps into 0 to 359; e.g. yaw 0 with amount -1 gives -90 %
        // 360 = -90, plus 360 is 270, and 270 % 360 stays 270.
        gridInfo.yawRotation = (((gridInfo.yawRotation + 90 * amount) % 360) + 360) % 360;
    }

    public virtual void SaveStateData(ref TInstance inst, ref SaveState.BuildableSaveData saveData)
    {
    }

    public virtual void LoadStateData(ref TInstance inst, in SaveState.BuildableSaveData saveData)
    {
    }

    #endregion

    #region ANIMATION

    /// <summary>
    /// Moves frameProgress toward the target by at most one unit per second of frame time. GoToZero
    /// ignores targetProgress and also steps closestFrame down by one per call, stopping at 0. E.g.
    /// progress 0.5 with a 0.1 s frame becomes 0.4.
    /// </summary>
    public void TransitionAnimState<TState>(in StreamedMachineData<TInstance, TDefinition> streamedData, ref TState state, ref int closestFrame, ref float frameProgress, float targetProgress, Span<Matrix4x4> dynamicLocalMatrices, AnimationTransitionMethod method)
    {
        float target = method == AnimationTransitionMethod.GoToZero ? 0f : targetProgress;
        frameProgress = Mathf.MoveTowards(frameProgress, target, Time.deltaTime);
        if (method == AnimationTransitionMethod.GoToZero)
            closestFrame = closestFrame > 0 ? closestFrame - 1 : 0;
    }

    /// <summary>
    /// Jumps the animator to the named state at the given normalized time; a null animator is
    /// ignored.
    /// </summary>
    public static void SetAnimatorState(Animator animator, MaterialPropertyBlock propBlock, string stateName, float normalizedTime, int layer = 0, float animWeight = 1f)
    {
        if (animator != null)
            animator.Play(stateName, layer, normalizedTime);
    }

    #endregion

    #region BUILD

    /// <summary>
    /// Must run before BuildInstance, which returns an invalid ref while machineList is null.
    /// References and the runtime power copy are set before InitOverrideSettings,
    /// CacheUpdateDelegates and the audio hook, so those overrides can read them.
    /// </summary>
    public void RegisterWith(MachineManager machineManager, MachineInstanceList<TInstance, TDefinition> list)
    {
        manager = machineManager;
        machineList = list;
        // BuildInstance reads isPowered from this runtime copy, not from the serialized field.
        runtimePowerSettings = new RuntimePowerSettings { isPowered = isPowered, kWPowerConsumption = kWPowerConsumption };
        InitOverrideSettings();
        CacheUpdateDelegates();
        if (SetCustomAudioUpdateFunction(out UpdateAudioStateFunction<TInstance, TDefinition> audioFunc))
            UpdateAudioStateFunc = audioFunc;
    }

    /// <summary>
    /// Makes one inventory per inventorySizes entry, each with width times height slots and at
    /// least one slot. When the list is null or empty, it instead uses the instance's
    /// numInventories count, with DEFAULT_INVENTORY_SLOTS slots each. E.g. sizes (2,3) and (0,5)
    /// give inventories of 6 and 1 slots.
    /// </summary>
    public Inventory[] CreateInventories()
    {
        TInstance probe = default;
        probe.GetCommonInfoRef(ref probe).resourceInventories = new Inventory[0];
        int count = inventorySizes != null && inventorySizes.Count > 0 ? inventorySizes.Count : probe.numInventories;
        Inventory[] inventories = new Inventory[count];
        for (int i = 0; i < count; i++)
        {
            // When inventorySizes has entries, count equals its length, so the default slot count
            // applies only when the list is null or empty.
            int slots = inventorySizes != null && i < inventorySizes.Count ? inventorySizes[i].x * inventorySizes[i].y : DEFAULT_INVENTORY_SLOTS;
            // Math.Max turns a zero or negative size into a single slot.
            inventories[i] = new Inventory(Math.Max(slots, 1));
        }
        return inventories;
    }

    /// <summary>
    /// Produces one slot array per inventory, each slot tagged with its inventory and slot index.
    /// Empty stacks are written as resource -1 with quantity 0. A null input gives null.
    /// </summary>
    public static NetworkInventorySlot[][] SaveInventories(Inventory[] inventories)
    {
        if (inventories == null)
            return null;
        NetworkInventorySlot[][] itemSlots = new NetworkInventorySlot[inventories.Length][];
        for (int i = 0; i < inventories.Length; i++)
        {
            ResourceStack[] stacks = inventories[i].resources;
            itemSlots[i] = new NetworkInventorySlot[stacks.Length];
            for (int j = 0; j < stacks.Length; j++)
            {
                itemSlots[i][j] = stacks[j].isEmpty ? new NetworkInventorySlot(-1, 0) : new NetworkInventorySlot(stacks[j].resourceId, stacks[j].amount);
                itemSlots[i][j].slotIndex = j;
                itemSlots[i][j].inventoryIndex = i;
            }
        }
        return itemSlots;
    }

    /// <summary>
    /// Copies only the range that both sides cover, so extra saved entries are dropped and
    /// uncovered stacks keep their current contents. A null inner array skips that inventory.
    /// </summary>
    public static void LoadInventories(Inventory[] inventories, NetworkInventorySlot[][] itemSlots)
    {
        if (inventories == null || itemSlots == null)
            return;
        for (int i = 0; i < inventories.Length && i < itemSlots.Length; i++)
        {
            NetworkInventorySlot[] slots = itemSlots[i];
            for (int j = 0; slots != null && j < inventories[i].resources.Length && j < slots.Length; j++)
                inventories[i].resources[j] = slots[j].resID < 0 || slots[j].quantity <= 0 ? ResourceStack.emptyStack : new ResourceStack(slots[j].resID, slots[j].quantity);
        }
    }

    /// <summary>
    /// Returns a default, invalid ref without building when no list is registered, or when the area
    /// is taken and forceBuild is false. A null manager skips the area check.
    /// </summary>
    public MachineInstanceRef<TInstance> BuildInstance(int rotation, Vector3Int gridMinInt, uint machineId, bool forceBuild = false, int variationIndex = -1)
    {
        GridInfo gridInfo = default;
        InitGridInfo(ref gridInfo, variationIndex);
        gridInfo.originGridCoord = gridMinInt;
        // Normalizes any integer rotation into 0 to 359; e.g. -90 becomes 270 and 450 becomes 90.
        gridInfo.yawRotation = ((rotation % 360) + 360) % 360;
        if (machineList == null || (!forceBuild && manager != null && !manager.IsAreaFree(gridInfo)))
            return default;

        TInstance inst = default;
        inst.SetMyGridInfo(gridInfo);
        ref CommonMachineInfo commonInfo = ref inst.GetCommonInfoRef(ref inst);
        commonInfo.myMachineId = machineId;
        commonInfo.resourceInventories = CreateInventories();
        commonInfo.isOn = true;
        ref PowerInfo powerInfo = ref inst.GetPowerInfoRef(ref inst);
        powerInfo.requiresPower = runtimePowerSettings.isPowered;
        inst.myDef = ThisDef();
        InitInstance(ref inst);
        // Restores the definition link if the InitInstance override cleared it.
        if (inst.myDef == null)
            inst.myDef = ThisDef();
        // Set after InitInstance, so every built instance starts active whatever the override did.
        inst.GetGridInfoRef(ref inst).isActive = true;

        MachineInstanceRef<TInstance> instRef = machineList.Add(ref inst, machineId);
        manager?.OnMachineAdded(instRef);
        return instRef;
    }

    public override GenericMachineInstanceRef BuildGenericHelper(int rotation, Vector3Int gridMinInt, uint machineId, bool forceBuild = false, bool ignoreVoxels = false, int variationIndex = -1)
    {
        MachineInstanceRef<TInstance> instRef = BuildInstance(rotation, gridMinInt, machineId, forceBuild, variationIndex);
        if (!instRef.isValid)
            return GenericMachineInstanceRef.Null;
        // Fresh builds run OnBuild with empty save data.
        OnBuild(instRef, new SaveState.BuildableSaveData());
        return instRef;
    }

    /// <summary>
    /// Loads always force the build, skipping the area check. On/off state, inventories and
    /// subclass state are restored before OnBuild, so OnBuild sees the loaded data.
    /// </summary>
    public override GenericMachineInstanceRef BuildGenericInstanceFromSave(in SaveState.BuildableSaveData saveData)
    {
        MachineInstanceRef<TInstance> instRef = BuildInstance(saveData.yawRotation, saveData.originGridCoord, saveData.machineId, true, saveData.variationIndex);
        if (!instRef.isValid)
            return GenericMachineInstanceRef.Null;
        ref TInstance inst = ref instRef.Get();
        ref CommonMachineInfo commonInfo = ref inst.GetCommonInfoRef(ref inst);
        commonInfo.isOn = saveData.isOn;
        LoadInventories(commonInfo.resourceInventories, saveData.itemSlots);
        LoadStateData(ref inst, saveData);
        OnBuild(instRef, saveData);
        return instRef;
    }

    /// <summary>
    /// Reads the old placement before erasing the machine, then builds the replacement at the same
    /// origin and yaw with forceBuild set. Without a manager, the old instance is destroyed
    /// directly through its list.
    /// </summary>
    public override GenericMachineInstanceRef BuildReplace(GenericMachineInstanceRef machineToReplace, BuilderInfo replacementBuilderInfo, uint replacementMachineId, int replacementVariationIndex)
    {
        if (!machineToReplace.isValid)
            return GenericMachineInstanceRef.Null;
        GridInfo oldGrid = machineToReplace.GetGridInfo();
        if (manager != null)
            manager.Erase(machineToReplace, false);
        else
            machineToReplace.instListRef.Destroy(machineToReplace.instIndex, machineToReplace.instanceId, false);
        return replacementBuilderInfo.BuildGenericHelper(oldGrid.yawRotation, oldGrid.originGridCoord, replacementMachineId, true, true, replacementVariationIndex);
    }

    public override IMachineList GetMachineList()
    {
        return machineList;
    }

    public override void InitGridInfo(ref GridInfo gridInfo, int variationIndex = -1, bool initMatrices = true)
    {
        gridInfo.dimensions = dimensions;
        // Negative variation indices, including the -1 default, become 0.
        gridInfo.variationIndex = Math.Max(variationIndex, 0);
    }

    public override StreamedHologramData GenerateUnbuiltHologramData()
    {
        return new StreamedHologramData { builderInfo = this };
    }

    /// <summary>
    /// Invalid refs are ignored; after turning, the instance list is told the new yaw.
    /// </summary>
    public override void RotateBy(GenericMachineInstanceRef instanceRef, int amount)
    {
        if (!instanceRef.isValid)
            return;
        ref TInstance inst = ref instanceRef.Get<TInstance>();
        instanceIndex = instanceRef.instIndex;
        RotateBy(ref inst, amount);
        instanceRef.instListRef.MarkRotation(instanceRef, inst.GetMyGridInfo().yawRotation);
    }

    public override bool CanChangeVariant(GenericMachineInstanceRef instanceRef)
    {
        // Changing variants needs a valid ref, variations enabled and more than one variation.
        return instanceRef.isValid && hasVariations && variationData != null && variationData.Length > 1;
    }

    public override void ChangeVariant(GenericMachineInstanceRef instanceRef, int variationIndex)
    {
        // Out-of-range indices are ignored rather than clamped; e.g. with 3 variations, index 3
        // does nothing.
        if (!CanChangeVariant(instanceRef) || variationIndex < 0 || variationIndex >= variationData.Length)
            return;
        instanceRef.GetGridInfo().variationIndex = variationIndex;
        instanceRef.instListRef.MarkHologramChange(instanceRef);
    }

    public List<ResourceStack> GetAllResourcesOnDeconstruct(ref TInstance inst)
    {
        // A custom delegate, when set, replaces the instance's own deconstruct listing.
        return GetAllResourcesOnDeconstructFunc != null ? GetAllResourcesOnDeconstructFunc(ref inst) : inst.GetAllResourcesOnDeconstruct();
    }

    public List<ResourceStack> GetAllResourcesOnDeconstruct(in GenericMachineInstanceRef machineRef)
    {
        return GetAllResourcesOnDeconstruct(ref machineRef.Get<TInstance>());
    }

    public AddResourceValidationType GetAddResourcesValidation(int inventoryIndex)
    {
        return inventoryIndex == 2 ? addResourcesValidation_2 : addResourcesValidation_0;
    }

    #endregion
}
