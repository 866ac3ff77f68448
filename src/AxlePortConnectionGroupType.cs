/// <summary>
/// Straight-through connection versus an elbow, which ForMachine assigns to gearboxes.
/// </summary>
public enum AxlePortConnectionGroupType
{
    Direct,
    Elbow
}
