/*
 * Host-side change to a player's mouse buffer by a resource id and a signed quantity.
 */
using System;
using Mirror;

[Serializable]
public class ModifyMouseBufferAction : NetworkAction.MouseBufferAction
{
    public EmptyNetworkInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
        if (player == null)
            return false;
        NetworkInventorySlot held = player.mouseBuffer;
        held.Add(new NetworkInventorySlot(buffer.resID, buffer.deltaQuantity));
        // The result is stored back only when the quantity stays at zero or above; a negative
        // result rejects the action and leaves it unprocessed.
        if (held.quantity < 0)
            return false;
        player.mouseBuffer = held;
        ActionProcessed = true;
        return true;
    }
}
