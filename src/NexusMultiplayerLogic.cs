/*
 * Checks whether a match can start with the chosen nexus and team pairs.
 */
using System.Collections.Generic;

public static class NexusMultiplayerLogic
{
    /// <summary>
    /// A match-level failure returns the match's own message. The first invalid nexus or unfitting
    /// team fails with an empty message, and an empty selection passes if the match can be created.
    /// </summary>
    public static (bool isValid, string statusMessage) GetStartMatchStatus(IEnumerable<(MachineInstanceRef<NexusInstance> nexus, EMultiplayerTeam team)> selection, MultiplayerGameData match)
    {
        if (!match.CanCreateGame(out string errorMessage))
            return (false, errorMessage);
        foreach ((MachineInstanceRef<NexusInstance> nexus, EMultiplayerTeam team) in selection)
        {
            if (!match.IsNexusValidForGame(ref nexus.Get()) || !match.DoesTeamFit(team))
                return (false, string.Empty);
        }
        return (true, string.Empty);
    }
}
