public partial class SetNexusTeamAction
{
    /// <summary>
    /// Stops the JIT from inlining this method into its callers.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool CanRunForProtectedNexuses(ENexusActionType nexusActionType)
    {
        GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(info.machineID);
        // Anything that is not a valid nexus is refused.
        if (!machine.isValid || machine.machineType != MachineTypeEnum.Nexus)
        {
            return false;
        }
        // Bound by reference, so the checks read the stored nexus rather than a copy.
        ref NexusInstance nexus = ref machine.Get<NexusInstance>();
        switch (nexusActionType)
        {
            case ENexusActionType.SpawnPoints:
                return true;
            case ENexusActionType.SetIsUsedForGames:
                return nexus.CanSetUsedForGames();
            // Every other action type falls back to the team-change check.
            default:
                return nexus.CanChangeTeams();
        }
    }
}
