/*
 * Maps grid vertices to pipe lists. A list is created the first time a pipe is added at a vertex,
 * and lookups return null for vertices never used.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConnectionGraph
{
    public readonly Dictionary<Vector3Int, ConnectedMachinesNoInterrupt> connectionsByVertex = new Dictionary<Vector3Int, ConnectedMachinesNoInterrupt>();

    public ConnectedMachinesNoInterrupt GetConnectedMachinesNoInterruptAtVertex(Vector3Int vertex)
    {
        return connectionsByVertex.TryGetValue(vertex, out ConnectedMachinesNoInterrupt connected) ? connected : null;
    }

    public void AddPipe(Vector3Int vertex, object pipe)
    {
        if (!connectionsByVertex.TryGetValue(vertex, out ConnectedMachinesNoInterrupt connected))
            connectionsByVertex[vertex] = connected = new ConnectedMachinesNoInterrupt();
        connected.Add(pipe);
    }
}
