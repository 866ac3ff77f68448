/*
 * Build action for explosive builders; host processing is left entirely to the shared
 * build-and-charge routine.
 */
using System;
using Mirror;

[Serializable]
public class ExplosiveBuildAction : BuildMachineAction
{
    public ExplosiveBuildInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        return Host_BuildAndCharge(info, sender);
    }
}
