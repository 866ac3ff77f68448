/*
 * Machine definition for axles. It gives each new instance an open-ended connector and works out
 * where an axle's two ports sit on the grid. Port lookups resolve the axle at a grid position
 * through the manager and then pick the nearest free port by horizontal distance. GetPortLocation
 * maps a port index to the cell just beyond one end of the axle, along its rotated length.
 */
using UnityEngine;

public class AxleDefinition : MachineDefinition<AxleInstance, AxleDefinition>
{
    [System.Text.Json.Serialization.JsonIgnore]
    public ref GridInfo gridInfoRef => ref GridManager.Instance.gridInfoRef;

    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Axle;
    }

    public override void InitInstance(ref AxleInstance newInstance)
    {
        base.InitInstance(ref newInstance);
        newInstance.axleConnector = AxleConnector.DefaultOpenEndedPort;
    }

    public bool TryGetMachineFrom(GridInfo gridInfo, out MachineInstanceRef<AxleInstance> axleInstance)
    {
        axleInstance = default;
        // Fails unless the manager exists, a machine is found at the unchecked position, and that
        // machine is an axle.
        if (manager == null || !manager.TryGetMachineAt(gridInfo.currentUncheckedPos, out GenericMachineInstanceRef found) || found.machineType != MachineTypeEnum.Axle)
            return false;
        axleInstance = (MachineInstanceRef<AxleInstance>)found;
        return true;
    }

    public bool TryGetIndexOfAxlePort(ref Vector3 position, GridInfo gridInfo, out int portArrayIndex)
    {
        portArrayIndex = -1;
        return TryGetMachineFrom(gridInfo, out MachineInstanceRef<AxleInstance> axle) && TryGetIndexOfAxlePort(ref position, axle.GetGenericRef(), out portArrayIndex);
    }

    public bool TryGetIndexOfAxlePort(ref Vector3 position, GenericMachineInstanceRef axleRef, out int portArrayIndex)
    {
        portArrayIndex = -1;
        if (!axleRef.isValid || axleRef.machineType != MachineTypeEnum.Axle)
            return false;
        AxleConnector connector = axleRef.Get<AxleInstance>().axleConnector;
        GridInfo grid = axleRef.GetGridInfo();
        float best = float.MaxValue;
        // Checks both ports and skips occupied ones; a null connector counts as both ports free.
        for (int i = 0; i < 2; i++)
        {
            bool occupied = connector != null && (i == 0 ? connector.inputOccupied : connector.outputOccupied);
            if (occupied)
                continue;
            Vector3 port = GetPortLocation(grid, i);
            // Squared distance in the XZ plane; height is ignored.
            float distance = (port.x - position.x) * (port.x - position.x) + (port.z - position.z) * (port.z - position.z);
            if (distance < best)
            {
                best = distance;
                portArrayIndex = i;
            }
        }
        // False when both ports are occupied, which leaves the index at -1.
        return portArrayIndex >= 0;
    }

    public Vector3Int GetAxlePortLocationFromGridData(GridInfo gridInfo, int portArrayIndex)
    {
        // Uses the found axle's stored grid info when an axle exists there, otherwise the grid
        // info that was passed in.
        return TryGetMachineFrom(gridInfo, out MachineInstanceRef<AxleInstance> axle) ? GetPortLocation(axle.Get().gridInfo, portArrayIndex) : GetPortLocation(gridInfo, portArrayIndex);
    }

    public Vector3Int GetAxlePortLocationFromGridData(GenericMachineInstanceRef axleRef, int portArrayIndex)
    {
        return GetPortLocation(axleRef.GetGridInfo(), portArrayIndex);
    }

    public static Vector3Int GetPortLocation(GridInfo gridInfo, int portArrayIndex)
    {
        Vector3Int size = gridInfo.rotatedDimensions;
        // Example: yaw 90 gives an X axis with the input at the minimum end; with origin (5,0,2)
        // and length 3, port 0 is at (4,0,2) and port 1 is at (8,0,2).
        bool alongZ = gridInfo.yawRotation % 180 == 0;
        Vector3Int axis = alongZ ? new Vector3Int(0, 0, 1) : new Vector3Int(1, 0, 0);
        int length = alongZ ? size.z : size.x;
        bool inputAtMin = gridInfo.yawRotation < 180;
        bool atMin = portArrayIndex == 0 ? inputAtMin : !inputAtMin;
        return atMin ? gridInfo.originGridCoord - axis : gridInfo.originGridCoord + axis * length;
    }
}
