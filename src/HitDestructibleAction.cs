/*
 * Host side of hitting a destructible: it finds one near the reported position, gives the sender
 * its resource, then destroys it.
 */
using System;
using Mirror;

[Serializable]
public class HitDestructibleAction : NetworkAction
{
    public HitDestructibleInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
        DestructibleData destructible = info.FindDestructible();
        if (player == null || destructible == null)
            return false;
        // With no resourceType, the sender gets no reward, but the object is still destroyed.
        if (destructible.resourceType != null)
            player.serverInventory.TryAddResourceOrQuantity(destructible.resourceType.UniqueId, Math.Max(info.amount, 1), out _);
        info.Destroy(destructible);
        ActionProcessed = true;
        return true;
    }
}
