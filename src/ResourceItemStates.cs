/// <summary>
/// Whether a resource item is active or inactive; SlottedContainer only processes active items.
/// </summary>
public enum ResourceItemStates
{
    Active,
    Inactive
}
