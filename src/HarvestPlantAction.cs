/*
 * Host side of harvesting a plant: it resolves the sender's player and the target machine, checks
 * permission, then runs the shared Harvest logic in HarvestPlantInfo.
 */
using System;
using Mirror;

[Serializable]
public class HarvestPlantAction : NetworkAction
{
    public HarvestPlantInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
        GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(info.machineID);
        // Harvest runs only after the permission check passes, so a refused sender changes
        // nothing, and ActionProcessed is set only on success.
        if (player == null || !sender.identity.Server_HasPermissionsToInteractWith(machine) || !info.Harvest(player))
            return false;
        ActionProcessed = true;
        return true;
    }
}
