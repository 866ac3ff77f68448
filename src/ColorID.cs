/// <summary>
/// Names six colour identifiers; Grey comes first, so it is the default value.
/// </summary>
public enum ColorID
{
    Grey,
    White,
    Red,
    Blue,
    Green,
    Orange
}
