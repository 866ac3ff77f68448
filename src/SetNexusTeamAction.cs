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
        // Only the server runs the protected-nexus check for info.nexusActionType; a client
        // accepts the action without it.
        if (!isClient && !CanRunForProtectedNexuses(info.nexusActionType))
        {
            return false;
        }

        return true;
    }
}
