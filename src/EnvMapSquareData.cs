/// <summary>
/// Per-square flags for water presence and for whether the square is being handled.
/// </summary>
public class EnvMapSquareData
{
    public bool isPartialOrFullWater;
    public bool beingHandled;
}
