/// <summary>
/// Enum type that declares no members.
/// </summary>
public enum SoundType
{
}
