/*
 * Client side of erasing machines: it erases each listed machine locally, and ToString reports
 * only how many ids there are.
 */
using System;

[Serializable]
public class EraseMachineInfo : NetworkActionInfo
{
    public uint[] machineIDs;

    public override void ProcessOnClient()
    {
        // Returns without marking the action processed when either is missing.
        if (MachineManager.Instance == null || machineIDs == null)
            return;
        foreach (uint machineId in machineIDs)
            MachineManager.Instance.Erase(machineId);
        ActionProcessed = true;
    }

    public override string ToString()
    {
        return $"{nameof(machineIDs)}: {machineIDs?.Length ?? 0}";
    }
}
