/*
 * Base payload that each action sends to clients: tick, action ID, sender display text and action
 * type. Each subclass applies its effect in ProcessOnClient, and SerializeForClient stamps the
 * tick at which the action was received.
 */
using UnityEngine;

[System.Serializable]
public abstract partial class NetworkActionInfo
{
    public int tick;
    public string actionID;
    public string senderDisplayNameRichText;
    public NetworkAction.NetworkActionType actionType;

    public abstract void ProcessOnClient();

    #region Server->Client
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SerializeForClient(long tickReceived)
    {
        // The explicit long-to-int cast is unchecked, so it keeps the low 32 bits; for example,
        // 2147483648 becomes -2147483648.
        tick = (int)tickReceived;
    }
    #endregion
}

#region Human Readable Helper
[System.Serializable]
public class EmptyNetworkInfo : NetworkActionInfo
{
    /// <summary>
    /// Gives actions with no client-side effect an info object to return.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient() { }
}
#endregion
