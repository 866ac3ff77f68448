/// <summary>
/// Maps a rule to its bit flag, e.g. Jump (4) gives 16.
/// </summary>
public static class GameRuleUtils
{
    public static int AbilityKeyToValue(GameRuleType rule)
    {
        return 1 << (int)rule;
    }
}
