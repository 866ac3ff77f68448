/*
 * Describes a link from a voxel to a conveyor together with its hub role, and converts implicitly
 * to a generic machine reference.
 */
using UnityEngine;

public class ConveyorConnection
{
    public Vector3Int voxel;
    public ConveyorInstance.HubConnType state;
    public ConveyorInstance conv;
    public float pos;
    public int index;

    public static implicit operator GenericMachineInstanceRef(ConveyorConnection connection)
    {
        // A null connection, or a conveyor with no list index, converts to the null reference.
        if (connection == null || connection.conv.IsNull())
            return GenericMachineInstanceRef.Null;
        return new GenericMachineInstanceRef(connection.conv.myDef.machineList, connection.conv.index, connection.conv.commonInfo.myMachineId);
    }
}
