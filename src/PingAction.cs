/*
 * Relays a ping. The host overwrites shooterNetId with the net ID of the sender's identity and
 * accepts the ping unconditionally; PingInfo then shows it on the other clients.
 */
using UnityEngine;

public class PingAction : NetworkAction
{
    public PingInfo info;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo() => info;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        info.shooterNetId = sender.identity.netId;
        return true;
    }
}
