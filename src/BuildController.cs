/*
 * Static helpers that query MachineManager for machines by grid cell, returning null sentinels
 * when the manager or the machine is absent.
 */
using UnityEngine;

public static class BuildController
{
    public static GenericMachineInstanceRef nearbyMachine;

    public static AxlePortConnection GetAxlePortConnectionInfo(int portIndex, ref GridInfo machineGridInfo)
    {
        MachineManager manager = MachineManager.Instance;
        // Looks up the machine at the grid origin, then describes its port with the given index.
        if (manager == null || !manager.TryGetMachineAt(machineGridInfo.originGridCoord, out GenericMachineInstanceRef machine))
            return AxlePortConnection.NullPort;
        return AxlePortConnection.ForMachine(machine, portIndex);
    }

    public static GenericMachineInstanceRef GetMachineInstanceRef(Vector3Int cell)
    {
        MachineManager manager = MachineManager.Instance;
        return manager != null && manager.TryGetMachineAt(cell, out GenericMachineInstanceRef machine) ? machine : GenericMachineInstanceRef.Null;
    }

    public static bool IsValidMachine(GenericMachineInstanceRef machine)
    {
        return machine.isValid;
    }
}
