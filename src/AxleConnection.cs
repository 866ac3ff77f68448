/// <summary>
/// Wraps a reference to one machine connected to an axle port.
/// </summary>
public struct AxleConnection
{
    public GenericMachineInstanceRef machineRef;
}
