/*
 * Mirror network message that carries an array of pending memory tree cores.
 */
using Mirror;

public struct MemoryTreeBatchMessage : NetworkMessage
{
    public MemoryTreeInstance.PendingCore[] pendingCores;
}
