/// <summary>
/// Has no members, so only the default value 0 exists without casts.
/// </summary>
public enum PlayerAction
{
}
