/// <summary>
/// Validation modes for adding a resource, with explicit integer values 0 to 7.
/// </summary>
public enum AddResourceValidationType : int
{
    UI_Command = 0,
    InserterResTypeCompatibility = 1,
    InserterReady = 2,
    InventoryTransfer = 3,
    Add = 4,
    Set = 5,
    AllowSame = 6,
    DisallowAll = 7
}
