/// <summary>
/// Four compass build directions, clockwise from North.
/// </summary>
public enum BuildDirection
{
    North,
    East,
    South,
    West
}
