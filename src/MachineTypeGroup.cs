/// <summary>
/// Names the two machine sets that MachineTypeGroupExtensions.Contains can test a machine type
/// against.
/// </summary>
public enum MachineTypeGroup
{
    PowerConsumers,
    Gearboxes
}
