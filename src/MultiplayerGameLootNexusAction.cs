/// <summary>
/// Wraps a MultiplayerGameLootNexusInfo for the action pipeline: GetInfo returns that info, and
/// ProcessOnHost accepts every request without any check, so all effects come from the info's
/// client processing.
/// </summary>
public class MultiplayerGameLootNexusAction : NetworkAction
{
    public MultiplayerGameLootNexusInfo info;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        return true;
    }
}
