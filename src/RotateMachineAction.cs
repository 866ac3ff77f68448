/*
 * Requests a machine rotation. The client predicts removing amount units from the ResizerTool
 * slot. The server accepts only when the machine is found and the sender may interact with it; a
 * client accepts unconditionally.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RotateMachineAction : NetworkAction
{
    public RotateMachineInfo info;
    /// <summary>
    /// Negated in the inventory prediction; for example, amount 1 gives -1 on ResizerTool.
    /// </summary>
    public int amount;

    #region Inventory
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo() => info;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override List<NetworkInventorySlot> GetPlayerInventoryChanges()
    {
        return new List<NetworkInventorySlot>
        {
            new NetworkInventorySlot(InventorySlot.ResizerTool, -amount)
        };
    }
    #endregion

    // ==========================================================================

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        if(!isClient)
        {
            // Inside this branch isClient is false, so returnNullIfServer is always true here.
            if (!MachineManager.Instance.FindReservedMachineWithInstanceID(
            info.machineID, returnNullIfServer: !isClient, out GenericMachineInstanceRef m)
                || !sender.identity.Server_HasPermissionsToInteractWith(m))
            {
                return false;
            }
        }

        return true;
    }
}
