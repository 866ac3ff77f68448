/*
 * Applies a new memory cell storage limit on each client. It looks the machine up by ID and calls
 * Client_SetMemory; the result is cast to MemoryCell without a type check, so machineID must name
 * a memory cell.
 */
using UnityEngine;

[System.Serializable]
public class ResizeStorageLimitInfo : NetworkActionInfo
{
    public uint machineID;
    public int targetLimit;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        MachineManager.Instance.FindReservedMachineWithInstanceID(
            machineID, out GenericMachineInstanceRef m);
        ((MemoryCell)m).storage.Client_SetMemory(targetLimit, (MemoryCell)m);
    }

    #region Utils
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return $"{base.ToString()} :: machineID: {machineID}, targetLimit: {targetLimit}";
    }
    #endregion
}
