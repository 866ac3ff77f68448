/*
 * SerializeForHost stamps the sender's display name and net id and, when a machine manager exists,
 * the next machine id, so receivers can raise their own counter.
 */
using System;

public abstract partial class NetworkActionInfo
{
    public uint senderNetId;
    public uint NextID;

    [NonSerialized]
    public bool IgnoreProcessing;

    [NonSerialized]
    public bool ActionProcessed;

    public void SerializeForHost(string senderDisplayName, uint senderNetId)
    {
        senderDisplayNameRichText = senderDisplayName;
        this.senderNetId = senderNetId;
        if (MachineManager.Instance != null)
            NextID = MachineManager.Instance.nextMachineId;
    }
}
