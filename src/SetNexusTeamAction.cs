public partial class SetNexusTeamAction : NetworkAction
{
    public SetNexusTeamInfo info;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        // Mended: the check passed info.actionType, the network action's kind, where the nexus action is meant; and it ran only where no client
        // was active, which the host of this game always has, so it runs on the host's own processing (isClient false) instead.
        if (!isClient && !CanRunForProtectedNexuses(info.nexusActionType))
        {
            return false;
        }

        return true;
    }
}
