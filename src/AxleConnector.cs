/*
 * Tracks which machines are attached to an axle port and derives the occupancy flags and status
 * from how many are connected. UpdateAxlePort links two machine instances in both directions
 * through MachineManager, and AddConnection skips instance ids that are already present. Adding,
 * removing and disconnecting all end in RefreshOccupancy, so the flags follow the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AxleConnector : MonoBehaviour
{
    public AxlePortResource axlePortResource;
    public int size = 1;
    public AxlePortStatus status;
    public bool isOpenEnded;
    public Vector3 inputDirection = -Vector3.forward;
    public Vector3 outputDirection = Vector3.forward;
    public Vector3 outputPortLocalLocation;
    public int inputPortArrayIndex;
    public bool inputOccupied;
    public bool outputOccupied;
    public List<AxleConnection> connections;

    /// <summary>
    /// Each access builds a new connector: an open-ended Direct port with length one.
    /// </summary>
    public static AxleConnector DefaultOpenEndedPort => new AxleConnector { isOpenEnded = true, axlePortResource = new AxlePortResource { type = AxlePortType.Direct, length = 1 } };

    public static AxleConnector DefaultClosedPort => new AxleConnector { axlePortResource = new AxlePortResource { type = AxlePortType.Closed } };

    public void UpdateAxlePort<T>(AxleConnector other, ref T me, ref T otherInst) where T : struct, IMachineInstance<T>
    {
        MachineManager manager = MachineManager.Instance;
        if (manager == null)
            return;
        // Each side is linked only if its machine id resolves to a ref; if the other connector is
        // null, only this side records the link.
        if (manager.TryGetMachineRef(otherInst.GetCommonInfoRef(ref otherInst).myMachineId, out GenericMachineInstanceRef otherRef))
            AddConnection(otherRef);
        if (other != null && manager.TryGetMachineRef(me.GetCommonInfoRef(ref me).myMachineId, out GenericMachineInstanceRef myRef))
            other.AddConnection(myRef);
    }

    public void AddConnection(GenericMachineInstanceRef machineRef)
    {
        connections ??= new List<AxleConnection>();
        // A duplicate instance id returns early and leaves both the list and the flags unchanged.
        foreach (AxleConnection connection in connections)
        {
            if (connection.machineRef.instanceId == machineRef.instanceId)
                return;
        }
        connections.Add(new AxleConnection { machineRef = machineRef });
        RefreshOccupancy();
    }

    public void RemoveAxlePort<T>(ref T inst) where T : struct, IMachineInstance<T>
    {
        uint machineId = inst.GetCommonInfoRef(ref inst).myMachineId;
        connections?.RemoveAll(connection => connection.machineRef.instanceId == machineId);
        RefreshOccupancy();
    }

    public void DisconnectAll(GenericMachineInstanceRef me, GenericMachineInstanceRef other)
    {
        connections?.Clear();
        RefreshOccupancy();
    }

    void RefreshOccupancy()
    {
        // Example: one connection sets input occupied and Connected; a second one also sets output
        // occupied. Zero connections or a null list give Closed.
        int count = connections == null ? 0 : connections.Count;
        inputOccupied = count > 0;
        outputOccupied = count > 1;
        status = count > 0 ? AxlePortStatus.Connected : AxlePortStatus.Closed;
    }
}
