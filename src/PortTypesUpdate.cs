/// <summary>
/// None is 0, so a default value means no update.
/// </summary>
public enum PortTypesUpdate
{
    None,
    Full
}
