/// <summary>
/// Eight rule types; GameRuleUtils turns each ordinal into a bit flag.
/// </summary>
public enum GameRuleType
{
    IncrementalTech,
    IncreasedLogistics,
    Walk,
    Sprint,
    Jump,
    Look,
    UseTool,
    OpenMenu
}
