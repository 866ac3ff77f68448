/*
 * Adds ids, status checks and core building to the memory tree instance. BuildCore takes one item
 * from an input slot, records a pending core at the next free index and removes the pipe at that
 * place. Built becomes true once every pending slot is filled.
 */
using UnityEngine;

public partial struct MemoryTreeInstance
{
    public static readonly PlaceableFilter placeableFilter_NoInterupts = new PlaceableFilter();

    public int CoreId;
    public int PlaceId;
    public bool Destructed;

    public bool Built => pendingCores != null && pendingCoreCount >= pendingCores.Length;

    /// <summary>
    /// Power is updated when the tree needs power and is not both on the grid and receiving a
    /// positive power ratio.
    /// </summary>
    public bool DoUpdatePower => powerInfo.requiresPower && !(gridInfo.isConnectedToGrid && gridInfo.transientPowerRatio > 0f);

    public bool DoesInstanceHaveGameObjRef => commonInfo.myGameObject != null;

    public void BuildCore(Vector3Int corePlace, ResearchCoreDefinition info, int invSlot)
    {
        // When the pendingCores array is full, the call is ignored and nothing is consumed.
        if (pendingCoreCount >= pendingCores.Length)
            return;
        ref ResourceStack stack = ref GetInputInventory().resources[invSlot];
        stack.amount--;
        // An emptied slot is reset to the empty stack instead of being left at zero or below.
        if (stack.amount <= 0)
            stack = ResourceStack.emptyStack;
        pendingCores[pendingCoreCount++] = new PendingCore
        {
            place = corePlace,
            machineId = commonInfo.myMachineId,
            memoryTreeId = (uint)CoreId,
            coreType = info.UniqueId,
            type = info.coreType
        };
        myDef.RemoveCorePipe(corePlace, CoreId);
    }
}
