/*
 * Part of GameState mapping each team to its Nexus hide quest; the lookup returns null for a team
 * with no entry.
 */
using System.Collections.Generic;

public static partial class GameState
{
    public static readonly Dictionary<EMultiplayerTeam, QuestData> NexusHideQuests = new Dictionary<EMultiplayerTeam, QuestData>();

    public static QuestData GetNexusHideQuest(EMultiplayerTeam team)
    {
        return NexusHideQuests.TryGetValue(team, out QuestData quest) ? quest : null;
    }
}
