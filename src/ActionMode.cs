/// <summary>
/// Selects between no active action and build mode.
/// </summary>
public enum ActionMode
{
    None,
    Build
}
