/// <summary>
/// Static access to a personal-inventory flag, a builder state and the action planner singleton.
/// </summary>
public static class MMO
{
    public static bool IsPersonalInventoryDisabled;

    public static PlayerProceduralBuilderState PlayerProceduralBuilderState = new PlayerProceduralBuilderState();

    public static PlayerActionPlanner PlayerActionPlanner => PlayerActionPlanner.Singleton;
}
