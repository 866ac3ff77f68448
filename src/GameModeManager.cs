/// <summary>
/// Static holder for the procedural-editor flag, the current action mode (set only through
/// SwitchActionMode) and an optional scroll direction.
/// </summary>
public static class GameModeManager
{
    public static bool inProceduralEditor;

    public static ActionMode ActionMode { get; private set; }

    public static int? PEditorScrollDirection { get; set; }

    public static bool IsInAnyProceduralEditor()
    {
        return inProceduralEditor;
    }

    public static void SwitchActionMode(ActionMode mode)
    {
        ActionMode = mode;
    }
}
