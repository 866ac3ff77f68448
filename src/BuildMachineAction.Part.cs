/*
 * Host-side build handling: validates the request, checks that the sender can afford the whole
 * batch, applies the build, and then charges only for machines that received ids.
 */
using Mirror;

public abstract partial class BuildMachineAction
{
    public bool Host_BuildAndCharge(NetworkBuildInfo info, NetworkConnectionToClient sender)
    {
        if (!ProcessOnHost(info, sender))
            return false;
        NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
        int machineCount = GetNumValidMachineIDs(info);
        bool charges = !info.cheating && resourceCostID >= 0 && resourceCostAmount > 0;
        // This check only peeks: a batch of 3 at cost 5 needs 15 on hand, but nothing is removed
        // yet.
        if (machineCount == 0 || (charges && (player == null || !player.serverInventory.TryRemoveResourceOrQuantity(resourceCostID, resourceCostAmount * machineCount, peekOnly: true))))
            return false;
        Host_AddDelta(info);
        int built = 0;
        foreach (NetworkBuildInfo.MachineData machine in info.machines)
        {
            if (machine.machineId != 0)
                built++;
        }
        if (built == 0)
            return false;
        // Charging uses the built count, so if 2 of 3 machines got ids, the cost is 10.
        if (charges)
            player.serverInventory.TryRemoveResourceOrQuantity(resourceCostID, resourceCostAmount * built);
        ActionProcessed = true;
        return true;
    }
}
