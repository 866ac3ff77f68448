/*
 * Carries a main receiver's machine id. Clients look the receiver up by that id and call Interact
 * on it, or do nothing if it is not found.
 */
using System;

[Serializable]
public class MainReceiverInfo : NetworkActionInfo
{
    public uint machineID;

    public override void ProcessOnClient()
    {
        FindReceiver()?.Interact();
    }

    public MainReceiver FindReceiver()
    {
        // Linear search that returns the first receiver with this instance id, or null.
        return MainReceiver.allReceivers.Find(receiver => receiver.myMachineRef.instanceId == machineID);
    }

    public override string ToString()
    {
        return $"{nameof(machineID)}: {machineID}";
    }
}
