/*
 * Changes a memory cell's storage limit. ProcessOnHost finds the machine, checks interaction
 * permission and requires a MemoryCell. A client then just applies the new limit locally. The
 * server rejects limits below START_STORAGE_LIMIT, prices the limit with CalculateStorage, checks
 * and removes that cost, and then sets the limit under the sender's name.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResizeStorageLimitAction : NetworkAction
{
    public ResizeStorageLimitInfo info;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo() => info;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        // returnNullIfServer is true exactly when this is not a client.
        if(!MachineManager.Instance.FindReservedMachineWithInstanceID(
            info.machineID, returnNullIfServer: !isClient, out GenericMachineInstanceRef m)
                || !sender.identity.Server_HasPermissionsToInteractWith(m))
        {
            return false;
        }

        if(m.machineType != MemoryCell.machineType)
        {
            return false;
        }

        MemoryCell cell = (MemoryCell)m;
        if (isClient)
        {
            cell.storage.Client_SetMemory(info.targetLimit, cell);
            return true;
        }
        else
        {
            // Storage can't be reduced below the starting limit
            if (info.targetLimit < MemoryCell.START_STORAGE_LIMIT)
            {
                return false;
            }

            // The cost is the price of the whole target limit as CalculateStorage reports it.
            ResourceStack cost = cell.CalculateStorage(info.targetLimit);

            // Player can't afford it
            if (!sender.Inventory().CanRemoveItemCountFromPlayerInventory_ClientApproximation(sender.GetDisplayName(), cost, out int _, out List<string> slotIdsInvolved))
            {
                return false;
            }

            // Removal is limited to the slot IDs the affordability check returned, so the cost is
            // taken from the slots that were checked.
            if (!sender.Inventory().TryRemoveItemsFromInventory(cost, limitToPopulatedInventorySlots: slotIdsInvolved, out ResourceStack _))
            {
                return false;
            }

            cell.storage.SetMemory(sender.GetDisplayName(), info.targetLimit);

            return true;
        }
    }
}
