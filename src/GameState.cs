public static partial class GameState
{
    public static bool TestingEditMenu;

    /// <summary>
    /// One connection graph, created once and shared through this static field.
    /// </summary>
    public static readonly ConnectionGraph ConnectionSingleton = new ConnectionGraph();
}
