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
        if(!GameManager.RuleSystem.TryGetCategory("PlayerAbilities", out GameRule playerAbilities) || (playerAbilities.Value & (int)GameRuleUtils.AbilityKeyToValue(GameRuleType.IncrementalTech)) == 0)
        {
            return false;
        }
        else if (GameManager.RuleSystem.TryGetRuleFromValue(questCompleted.GetKeyFromQuest(), playerAbilities.Value, out GameRuleType rule))
        {
            if(rule == GameRuleType.IncrementalTech)
            {
                return true;
            }

            if(!GameManager.RuleSystem.TryGetRule(rule, out bool ruleAvailable) || !ruleAvailable)
            {
                return false;
            }
        }

        return true;
    }

    #region Utils

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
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
        QuestLogHandler.AddQuestsRange(questIDs, questIDs.Length - numStarted, numStarted);
    }
}
