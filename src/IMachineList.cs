/// <summary>
/// Untyped contract for a per-type store of machine instances, addressed by array index and, for
/// some calls, an instance id. It covers the lifecycle (update, destroy, dispose, save), by-ref
/// access to each instance's common, grid and power info and inventories, and the visibility and
/// visual update steps.
/// </summary>
public interface IMachineList
{
    MachineTypeEnum typeEnum { get; }

    bool hasBuiltOrErased { get; }

    IMachineDefinition GetSourceDef();

    void Dispose();

    void SaveAll(SaveState saveData);

    void SaveAllInInstanceOrder(SaveState saveData);

    void UpdateAll(bool shouldElapseTime, bool isRefresh);

    bool IsValidIndex(in int index);

    bool VerifyIndex(int index, uint instanceId);

    void Destroy(int index, uint instance, bool showEraseAnimation = true);

    BuilderInfo GetBuilderInfo(int index);

    SaveState.BuildableSaveData GetSaveData(int index);

    /// <summary>
    /// These ref returns let callers change the stored data in place instead of a copy.
    /// </summary>
    ref CommonMachineInfo GetCommonInfo(int index);

    ref GridInfo GetGridInfo(int index);

    ref PowerInfo GetPowerInfo(int index);

    ref Inventory GetInventory(int index, int inventoryNum);

    ref Inventory[] GetInventoriesList(int index);

    void RefreshInventoryState(int index);

    bool ValidateAddResources(int index, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType);

    /// <summary>
    /// A ref return, so writes through it change the stored instance itself.
    /// </summary>
    ref U GetTyped<U>(int index) where U : struct, IMachineInstance<U>;

    IUntypedMachineInstance GetReadonlyUntyped(int index);

    int GetCurrentArrayCount();

    void MarkRotation(in GenericMachineInstanceRef instRef, in int newYaw);

    void MarkHologramChange(in GenericMachineInstanceRef machineRef);

    /// <summary>
    /// The visibility and synchronize calls all share one VisibilityData passed by ref, so changes
    /// one call writes into it are seen by the next.
    /// </summary>
    void ScheduleVisibilityCalculationJobs(Unity.Collections.NativeArray<bool> isMapVisible, Unity.Collections.NativeArray<bool> isVisible, Unity.Collections.NativeArray<bool> isColliderVisible, ref VisibilityData changedIndices);

    void ScheduleUpdateIndicesJobs(ref VisibilityData changedIndices);

    void SynchronizeVisualChanges(bool forceRebuildMaps, bool forceRebuildOcclusion, ref VisibilityData changedIndices);

    void RunLocalUpdates(float dt, ref VisibilityData changedIndices, ref LocalMatrixUpdateData updateData);

    void ClearAllVisuals();
}
