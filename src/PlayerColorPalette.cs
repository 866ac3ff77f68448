/// <summary>
/// NULL is value 0, so a default-initialized palette field reads as NULL.
/// </summary>
public enum PlayerColorPalette
{
    NULL,
    Red,
    Blue,
    Green,
    Orange
}
