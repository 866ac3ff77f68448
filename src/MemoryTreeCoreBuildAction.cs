/*
 * Host handling for adding one core to a memory tree. The sender must have a player, and the tree
 * must be a valid memory tree the player may interact with. The tree must also accept one core and
 * the player must give one up before the core is added and the action is marked processed.
 */
using System;
using Mirror;

[Serializable]
public class MemoryTreeCoreBuildAction : NetworkAction
{
    public MemoryTreeCoreBuildInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
        GenericMachineInstanceRef tree = NetworkLibrary.GetGenericMachineInstance(info.memoryTreeId);
        if (player == null || !tree.isValid || tree.machineType != MachineTypeEnum.MemoryTree || !sender.identity.Server_HasPermissionsToInteractWith(tree))
            return false;
        // The tree's room is checked before anything is taken from the player, so a full tree
        // costs the player nothing.
        if (tree.GetInventory(0).CanAddResourceOrQuantity(info.coreResId, 1) <= 0 || !player.serverInventory.TryRemoveResourceOrQuantity(info.coreResId, 1))
            return false;
        info.AddCore();
        ActionProcessed = true;
        return true;
    }
}
