/*
 * Elevator repair payload. The host action checks and fills the same static set of completed ids
 * that ProcessOnClient adds to on each client.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CompleteRepairElevatorInfo : NetworkActionInfo
{
    /// <summary>
    /// Static, so all instances in the process share one set; duplicate adds are ignored by the
    /// HashSet.
    /// </summary>
    public static readonly HashSet<uint> completed = new HashSet<uint>();

    public uint elevatorId;
    public int resId;
    public int amount;

    public override void ProcessOnClient()
    {
        completed.Add(elevatorId);
        ActionProcessed = true;
    }

    public override string ToString()
    {
        return $"{nameof(elevatorId)}: {elevatorId}, {nameof(resId)}: {resId}, {nameof(amount)}: {amount}";
    }
}
