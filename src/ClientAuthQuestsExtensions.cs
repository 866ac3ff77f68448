/// <summary>
/// Converts client-authoritative quest values. GetKeyFromQuest maps Walk, Sprint, Jump, Look and
/// UseTool to the matching game rule, and maps every other value, OpenMenu included, to OpenMenu.
/// GetQuest returns the value's name; for OpenMenu it also appends extraData cast to a quest menu,
/// giving "OpenMenu" followed by a space and that menu's name.
/// </summary>
public static class ClientAuthQuestsExtensions
{
    public static GameRuleType GetKeyFromQuest(this QuestStatusAction.ClientAuthQuests quest)
    {
        switch (quest)
        {
            case QuestStatusAction.ClientAuthQuests.Walk:
                return GameRuleType.Walk;
            case QuestStatusAction.ClientAuthQuests.Sprint:
                return GameRuleType.Sprint;
            case QuestStatusAction.ClientAuthQuests.Jump:
                return GameRuleType.Jump;
            case QuestStatusAction.ClientAuthQuests.Look:
                return GameRuleType.Look;
            case QuestStatusAction.ClientAuthQuests.UseTool:
                return GameRuleType.UseTool;
            default:
                return GameRuleType.OpenMenu;
        }
    }

    public static string GetQuest(this QuestStatusAction.ClientAuthQuests quest, int extraData)
    {
        return quest == QuestStatusAction.ClientAuthQuests.OpenMenu ? $"{quest} {(QuestStatusAction.QuestMenus)extraData}" : quest.ToString();
    }
}
