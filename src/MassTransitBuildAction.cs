/*
 * Network build action that, on the host, passes its MassTransitBuildInfo and the sender to
 * Host_BuildAndCharge.
 */
using System;
using Mirror;

[Serializable]
public class MassTransitBuildAction : BuildMachineAction
{
    public MassTransitBuildInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        return Host_BuildAndCharge(info, sender);
    }
}
