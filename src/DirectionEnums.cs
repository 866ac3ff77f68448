/// <summary>
/// Here None is 0, unlike Direction_6Way where it is -1.
/// </summary>
public enum Direction_4Way : int
{
    None = 0,
    Up = 1,
    Left = 2,
    Right = 3,
    Down = 4
}

public enum Direction_6Way : int
{
    /// <summary>
    /// None is -1 so the six real directions run 0..5 and fit array indices.
    /// </summary>
    None = -1,
    Forward = 0, //Z
    Right = 1, //X
    Back = 2, //Z
    Left = 3, //X
    Up = 4, //Y
    Down = 5 //Y
}
