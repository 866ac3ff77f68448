/// <summary>
/// Plain holder for a single integer core id; it has no behavior.
/// </summary>
public class OffAreaPipe
{
    public int CoreId;
}
