/// <summary>
/// Four states a machine instance can report, two of them waiting states.
/// </summary>
public enum MachineInstanceStatus
{
    Nominal,
    Standby,
    WaitingForInput,
    WaitingForFuel
}
