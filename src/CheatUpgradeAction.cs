/*
 * On the host, sets an upgrade type to a given level on the sending player's networked player,
 * then records the delta and forwards it unless processing is ignored.
 */
using UnityEngine;
using Mirror;

public class CheatUpgradeAction : NetworkAction
{
    public CheatUpgradeInfo info;
    public override NetworkActionInfo GetInfo() { return info; }

    override public bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        var player = sender.identity.GetComponent<NetworkedPlayer>();
        player.SetUpgradeLevel(info.upgradeType, info.upgradeLevel);

        Host_AddDelta(info);
        ForwardToClients = !info.IgnoreProcessing;
        
        ActionProcessed = true;

        return true;
    }
}
