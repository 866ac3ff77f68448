/*
 * Describes one side port of a machine for axle connections: which side it faces, the cell just
 * outside it, whether that cell holds a machine, and whether the machine is a gearbox (Elbow) or
 * not (Direct).
 */
using UnityEngine;

public class AxlePortConnection
{
    public static readonly AxlePortConnection NullPort = new AxlePortConnection { portArrayIndex = -1 };

    public GridInfo grid;
    public int portArrayIndex;
    public Vector3 worldPosition;
    public float heightDiff;
    public bool inputOccupied;
    public Vector3Int localDirection;
    public AxlePortConnectionGroupType groupType;
    public AxleConnector port;
    public GenericMachineInstanceRef machine;

    public static AxlePortConnection ForMachine(GenericMachineInstanceRef machine, int portArrayIndex)
    {
        GridInfo grid = machine.GetGridInfo();
        Vector3Int right = grid.GridRightAxis();
        Vector3Int size = grid.rotatedDimensions;
        // Even indices face the negative grid-right axis, and odd indices face the positive one.
        Vector3Int localDirection = portArrayIndex % 2 == 0 ? -right : right;
        Vector3 center = grid.originGridCoord + new Vector3((size.x - 1) * 0.5f, 0f, (size.z - 1) * 0.5f);
        Vector3 half = new Vector3(size.x * 0.5f + 0.5f, 0f, size.z * 0.5f + 0.5f);
        // Example: a 3x3 footprint at origin (0,0,0) has center (1,0,1) and half (2,0,2); facing
        // -x, this gives cell (-1,0,1).
        Vector3Int outside = Vector3Int.RoundToInt(center + Vector3.Scale((Vector3)localDirection, half));
        // Occupied is false whenever no manager instance exists.
        bool occupied = MachineManager.Instance != null && MachineManager.Instance.TryGetMachineAt(outside, out _);
        return new AxlePortConnection
        {
            grid = grid,
            machine = machine,
            portArrayIndex = portArrayIndex,
            localDirection = localDirection,
            worldPosition = outside,
            inputOccupied = occupied,
            groupType = machine.IsInMachineGroups(MachineTypeGroup.Gearboxes) ? AxlePortConnectionGroupType.Elbow : AxlePortConnectionGroupType.Direct,
            port = new AxleConnector { axlePortResource = new AxlePortResource { type = AxlePortType.Direct } }
        };
    }
}
