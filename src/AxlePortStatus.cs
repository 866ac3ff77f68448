/// <summary>
/// Axle port state: Closed (0) or Connected (1).
/// </summary>
public enum AxlePortStatus : int
{
    Closed = 0,
    Connected = 1
}
