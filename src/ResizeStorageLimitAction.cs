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
        if(!GameManager.Grid.FindReservedMachineWithInstanceID(
            info.machineID, returnNullIfServer: !Mirror.NetworkClient.active, out Machine m)
                || !sender.identity.Server_HasPermissionsToInteractWith(m))
        {
            return false;
        }

        if(m.resourceId != (int)ResourceType.MemoryCell)
        {
            return false;
        }

        MemoryCell cell = (MemoryCell)m;
        if (Mirror.NetworkClient.active)
        {
            cell.storage.Client_SetMemory(info.targetLimit, cell);
            return true;
        }
        else
        {
            // Storage can't be reduced below the starting limit
            if (info.targetLimit <= Machine.START_STORAGE_LIMIT)
            {
                return false;
            }

            ItemInstance cost = cell.CalculateStorage(info.targetLimit);

            // Player can't afford it
            if (!GameManager.Inventory.CanRemoveItemCountFromPlayerInventory_ClientApproximation(sender.GetDisplayName(), cost.Count, out int _, out List<string> slotIdsInvolved))
            {
                return false;
            }

            if (!GameManager.Inventory.TryRemoveItemsFromInventory(cost, limitToPopulatedInventorySlots: slotIdsInvolved, out ItemInstance _))
            {
                return false;
            }

            cell.storage.SetMemory(sender.GetDisplayName(), info.targetLimit);

            return true;
        }
    }
}
