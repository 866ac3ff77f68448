/*
 * Reports a client-authoritative tutorial quest (questCompleted) to the host. ProcessOnHost
 * rejects the action unless the PlayerAbilities rule category exists with the IncrementalTech bit
 * set. When the quest maps to a rule, that rule must be IncrementalTech or be available. On
 * success, HandleResponse adds progress for the quest locally. QuestStatusInfo carries quest IDs
 * in the other direction, to the quest system.
 */
using UnityEngine;

[System.Serializable]
public class QuestStatusAction : NetworkAction
{
    public enum QuestMenus
    {
        Log,
        Journal,
        Research,
        Crafting,
        DataBank,
        Map,
        Power
    }

    public enum ClientAuthQuests
    {
        Walk,
        Sprint,
        Jump,
        Look,
        UseTool,
        OpenMenu,
    }

    public EmptyNetworkInfo info;
    public ClientAuthQuests questCompleted;
    public int extraData;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo() => info;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        // Value is a bit mask. If AbilityKeyToValue gave 4 and Value were 6, then 6 & 4 = 4 and
        // the check passes; with Value 3 the result is 0 and the action is refused.
        if(!RuleSystem.instance.TryGetCategory("PlayerAbilities", out GameRule playerAbilities) || (playerAbilities.Value & (int)GameRuleUtils.AbilityKeyToValue(GameRuleType.IncrementalTech)) == 0)
        {
            return false;
        }
        else if (RuleSystem.instance.TryGetRuleFromValue(questCompleted.GetKeyFromQuest(), playerAbilities.Value, out GameRuleType rule))
        {
            // A quest whose key maps to IncrementalTech is accepted at once, because that bit was
            // confirmed above.
            if(rule == GameRuleType.IncrementalTech)
            {
                return true;
            }

            // Any other mapped rule must be found and available.
            if(!RuleSystem.instance.TryGetRule(rule, out bool ruleAvailable) || !ruleAvailable)
            {
                return false;
            }
        }

        // A quest key that maps to no rule is accepted.
        return true;
    }

    public override void HandleResponse(bool success)
    {
        base.HandleResponse(success);
        if (success)
        {
            PlayerQuestSystem.Instance.AddProgress(questCompleted);
        }
    }

    #region Utils

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        // extraData is used only here, to describe the quest.
        return $"{base.ToString()} :: quest: {questCompleted.GetQuest(extraData)}";
    }
    #endregion
}

[System.Serializable]
public class QuestStatusInfo : NetworkActionInfo
{
    public int[] questIDs;
    public int numStarted;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        // Passes questIDs.Length - numStarted and numStarted; for example, 5 IDs with numStarted 2
        // pass 3 and 2. A null questIDs throws.
        PlayerQuestSystem.Instance.AddQuestsRange(questIDs, questIDs.Length - numStarted, numStarted);
    }
}
