/*
 * Host side of erasing machines: it checks the sender's permission for every listed machine before
 * touching any of them, then deconstructs each one and adds its non-empty refund stacks to the
 * sender's inventory.
 */
using System;
using System.Collections.Generic;
using Mirror;

[Serializable]
public class EraseMachineAction : NetworkAction
{
    public EraseMachineInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
        // A null or empty id list is rejected outright.
        if (player == null || info.machineIDs == null || info.machineIDs.Length == 0)
            return false;
        foreach (uint machineId in info.machineIDs)
        {
            GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineId);
            // A single denied machine rejects the whole batch, so no machine is deconstructed
            // before all have been checked.
            if (!sender.identity.Server_HasPermissionsToInteractWith(machine))
                return false;
        }
        foreach (uint machineId in info.machineIDs)
        {
            foreach (ResourceStack refund in MachineManager.Instance.Deconstruct(machineId))
            {
                if (!refund.isEmpty)
                    player.serverInventory.TryAddResourceOrQuantity(refund.resourceId, refund.amount, out _);
            }
        }
        ActionProcessed = true;
        return true;
    }
}
