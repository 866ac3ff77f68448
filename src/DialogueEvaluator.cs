/*
 * Advances quest progress and reports machine placements to analytics.
 */
using System.Collections.Generic;
using GameAnalyticsSDK;
using Mirror;

public static class DialogueEvaluator
{
    public static bool UpdateTasksForPlayer(NetworkConnectionToClient player, int placedResourceId)
    {
        PlayerQuestSystem quests = PlayerQuestSystem.Instance;
        if (quests == null || !quests.HasQuests())
            return false;
        // Each active quest gains one progress whatever the resource placed; iterating a ToArray
        // copy keeps the loop valid if AddProgress changes activeQuests.
        foreach (QuestData quest in quests.activeQuests.ToArray())
            quests.AddProgress(quest, 1);
        return true;
    }

    public static void LogPlayerAnalyticsPlacedMachine(NetworkConnectionToClient player, int placedResourceId)
    {
        // Sends a PlacedMachine design event that carries the resource id as a field.
        GameAnalytics.NewDesignEvent("PlacedMachine", new Dictionary<string, object> { { "resourceId", placedResourceId } });
    }
}
