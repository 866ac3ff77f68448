/// <summary>
/// Marks whether something counts as a building or not.
/// </summary>
public enum BuildableType
{
    NoneBuilding,
    Building
}
