/// <summary>
/// Tracks one cable hologram's id, state and streamed cable. TryUnflag counts frames down only
/// while erasing and returns true once the counter reaches zero.
/// </summary>
public class HighVoltageCableHologramData
{
    public enum CableState
    {
        Idle,
        Working,
        Erasing
    }

    public uint id;
    public CableState cableState;
    public StreamableHighVoltageCable cableInstance;
    public int framesUntilUnflag = 1;

    public bool TryUnflag()
    {
        if (cableState != CableState.Erasing)
            return false;
        return --framesUntilUnflag <= 0;
    }
}
