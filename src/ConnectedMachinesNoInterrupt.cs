/// <summary>
/// Unordered list of pipes in an array that doubles in size when full. Add accepts duplicates.
/// Remove moves the last entry into the gap, so order is not kept and only the first match is
/// removed.
/// </summary>
public class ConnectedMachinesNoInterrupt
{
    public object[] pipes = new object[4];
    public int pipeCount;

    public void Add(object pipe)
    {
        if (pipeCount == pipes.Length)
            System.Array.Resize(ref pipes, pipes.Length * 2);
        pipes[pipeCount++] = pipe;
    }

    public void Remove(object pipe)
    {
        int index = System.Array.IndexOf(pipes, pipe, 0, pipeCount);
        if (index < 0)
            return;
        pipes[index] = pipes[--pipeCount];
        pipes[pipeCount] = null;
    }
}
