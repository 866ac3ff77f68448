/// <summary>
/// Four horizontal orientations with implicit values 0 through 3, in declared order.
/// </summary>
public enum Orientation
{
    Forward,
    Right,
    Back,
    Left
}
