/// <summary>
/// Three port kinds with implicit values 0 through 2.
/// </summary>
public enum PortType
{
    Inserter,
    HighVoltageCable,
    Axle
}
