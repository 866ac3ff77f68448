/*
 * Host check for moving items between a player and a machine slot: it needs a player, interaction
 * permission and a successful dry run, then performs the exchange and marks it processed.
 */
using System;
using Mirror;

[Serializable]
public class ExchangeMachineAction : NetworkAction.MachineAction
{
    public ExchangeMachineInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
        GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(info.machineId);
        if (player == null || !sender.identity.Server_HasPermissionsToInteractWith(machine) || !info.Exchange(player, true))
            return false;
        info.Exchange(player, false);
        ActionProcessed = true;
        return true;
    }
}
