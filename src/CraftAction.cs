/*
 * Host-side crafting action: it resolves the sender's player, dry-runs the craft, and performs it
 * and marks the action processed only when that dry run succeeds.
 */
using System;
using Mirror;

[Serializable]
public class CraftAction : NetworkAction.PlayerSlotAction
{
    public CraftInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
        if (player == null || !info.Craft(player, true))
            return false;
        info.Craft(player, false);
        ActionProcessed = true;
        return true;
    }
}
