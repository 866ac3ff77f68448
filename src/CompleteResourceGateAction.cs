/*
 * Host side of a resource gate. It rejects senders without a player and gates already completed,
 * charges the stated resource amount, then adds the gate to the shared static completed set.
 */
using System;
using Mirror;

[Serializable]
public class CompleteResourceGateAction : NetworkAction
{
    public CompleteResourceGateInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
        if (player == null || CompleteResourceGateInfo.completed.Contains(info.gateId))
            return false;
        // A zero or negative amount completes the gate without charging anything.
        if (info.amount > 0 && !player.serverInventory.TryRemoveResourceOrQuantity(info.resId, info.amount))
            return false;
        CompleteResourceGateInfo.completed.Add(info.gateId);
        ActionProcessed = true;
        return true;
    }
}
