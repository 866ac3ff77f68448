/*
 * Host side of digging: it runs Dig, then gives the sender the resource type and quantity that Dig
 * recorded.
 */
using System;
using Mirror;

[Serializable]
public class HitVoxelAction : NetworkAction
{
    public HitVoxelInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
        if (player == null || !info.Dig())
            return false;
        // A negative type or zero quantity adds nothing, but the action still succeeds.
        if (info.dig.resourceType >= 0 && info.dig.resourceQuantity > 0)
            player.serverInventory.TryAddResourceOrQuantity(info.dig.resourceType, info.dig.resourceQuantity, out _);
        ActionProcessed = true;
        return true;
    }
}
