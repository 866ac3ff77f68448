/*
 * Value-type handle to one machine in a typed machine list, made of the list, a slot index and an
 * instance ID; each accessor forwards to the list with the slot index. isValid asks the list to
 * confirm that the index still holds that ID, so a handle to a removed or replaced machine stops
 * being valid. A handle can be built from its parts, from another reference, or by looking up an
 * instance's grid origin through MachineManager, falling back to Null.
 */
using System;
using System.Collections.Generic;

public struct GenericMachineInstanceRef : IMachineInstanceRef, IEquatable<GenericMachineInstanceRef>
{
    /// <summary>
    /// Default value: null list, index 0 and ID 0, so isValid is false and machineType is None.
    /// </summary>
    public static GenericMachineInstanceRef Null = default;

    public IMachineList instListRef;
    public int instIndex;
    public uint instanceId;

    public GenericMachineInstanceRef(IMachineList instListRef, int instIndex, uint instanceId)
    {
        this.instListRef = instListRef;
        this.instIndex = instIndex;
        this.instanceId = instanceId;
    }

    public GenericMachineInstanceRef(IMachineInstanceRef machineRef)
    {
        // A null reference gives Null; any other reference supplies its own generic form.
        this = machineRef == null ? Null : machineRef.GetGenericRef();
    }

    public GenericMachineInstanceRef(IUntypedMachineInstance instance)
    {
        MachineManager manager = MachineManager.Instance;
        // TryGetMachineAt writes straight into this; with no manager or no machine found, the
        // handle is reset to Null.
        if (manager == null || !manager.TryGetMachineAt(instance.GetMyGridInfo().originGridCoord, out this))
            this = Null;
    }

    public MachinePowerState myMachine => MachinePowerState.For(this);

    public bool isValid => instListRef != null && instListRef.VerifyIndex(instIndex, instanceId);

    public MachineTypeEnum machineType => instListRef == null ? MachineTypeEnum.None : instListRef.typeEnum;

    public GenericMachineInstanceRef GetGenericRef()
    {
        return this;
    }

    /// <summary>
    /// This and the ref accessors use instListRef without a null check, so they need a handle with
    /// a list.
    /// </summary>
    public SaveState.BuildableSaveData data => instListRef.GetSaveData(instIndex);

    public InventoryUI metaContext => InventoryUI.instance;

    /// <summary>
    /// Refreshes inventory state in the list, then displays each changed slot list through
    /// NetworkedPlayer.
    /// </summary>
    public void UpdateClientInventories(MachineInventoryChange change)
    {
        instListRef.RefreshInventoryState(instIndex);
        foreach (List<NetworkInventorySlot> slots in change.Values)
            NetworkedPlayer.DisplayInventory(slots, true);
    }

    public BuilderInfo GetBuilderInfo()
    {
        return instListRef.GetBuilderInfo(instIndex);
    }

    /// <summary>
    /// The ref returns let callers change the list's stored data in place instead of a copy.
    /// </summary>
    public ref CommonMachineInfo GetCommonInfo()
    {
        return ref instListRef.GetCommonInfo(instIndex);
    }

    public ref GridInfo GetGridInfo()
    {
        return ref instListRef.GetGridInfo(instIndex);
    }

    public ref PowerInfo GetPowerInfo()
    {
        return ref instListRef.GetPowerInfo(instIndex);
    }

    public ref Inventory GetInventory(int inventoryNum)
    {
        return ref instListRef.GetInventory(instIndex, inventoryNum);
    }

    public ref Inventory[] GetInventoriesList()
    {
        return ref instListRef.GetInventoriesList(instIndex);
    }

    public ref T Get<T>() where T : struct, IMachineInstance<T>
    {
        return ref instListRef.GetTyped<T>(instIndex);
    }

    public bool IsPowerGenerator()
    {
        // Water wheels count as power generators alongside the generator type.
        return machineType == MachineTypeEnum.PowerGenerator || machineType == MachineTypeEnum.WaterWheel;
    }

    public bool IsInMachineGroups(params MachineTypeGroup[] groups)
    {
        foreach (MachineTypeGroup group in groups)
        {
            if (group.Contains(machineType))
                return true;
        }
        return false;
    }

    public bool IsRefSameAs(GenericMachineInstanceRef other)
    {
        // Unlike Equals, this ignores the slot index and needs both handles valid, so two Null
        // handles are equal but never the same ref.
        return isValid && other.isValid && instListRef == other.instListRef && instanceId == other.instanceId;
    }

    public List<ResourceStack> GetAllResourcesOnDeconstruct()
    {
        return ((IMachineDefinition)GetBuilderInfo()).GetAllResourcesOnDeconstruct(this);
    }

    public bool Equals(GenericMachineInstanceRef other)
    {
        // Compares all three fields without checking validity, so two stale handles with matching
        // fields are equal.
        return instListRef == other.instListRef && instIndex == other.instIndex && instanceId == other.instanceId;
    }

    public override bool Equals(object obj)
    {
        return obj is GenericMachineInstanceRef other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Hashes the same three fields Equals compares, so equal handles hash alike and can key
        // the HashSet in GameManager.
        return HashCode.Combine(instListRef, instIndex, instanceId);
    }

    public static bool operator ==(GenericMachineInstanceRef a, GenericMachineInstanceRef b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(GenericMachineInstanceRef a, GenericMachineInstanceRef b)
    {
        return !a.Equals(b);
    }
}
