/// <summary>
/// Drill state codes: Running, NotPowerfulEnough and ProtectedArea.
/// </summary>
public enum DrillStatus : int
{
    Running = 0,
    NotPowerfulEnough = 1,
    ProtectedArea = 2
}
