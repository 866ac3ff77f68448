/*
 * Host side of an elevator repair. It rejects senders without a player and elevators already
 * completed, charges the stated resource amount, then adds the elevator to the shared static
 * completed set.
 */
using System;
using Mirror;

[Serializable]
public class CompleteRepairElevatorAction : NetworkAction
{
    public CompleteRepairElevatorInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
        if (player == null || CompleteRepairElevatorInfo.completed.Contains(info.elevatorId))
            return false;
        // A zero or negative amount completes the repair without charging anything.
        if (info.amount > 0 && !player.serverInventory.TryRemoveResourceOrQuantity(info.resId, info.amount))
            return false;
        CompleteRepairElevatorInfo.completed.Add(info.elevatorId);
        ActionProcessed = true;
        return true;
    }
}
