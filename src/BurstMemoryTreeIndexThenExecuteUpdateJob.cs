/*
 * Parallel job in which each job index picks the machine at that position among the machines with
 * a non-null definition, counted in array order, and advances only that machine by DT.
 */
using Unity.Burst;
using Unity.Jobs;

[BurstCompile]
public struct BurstMemoryTreeIndexThenExecuteUpdateJob : IJobParallelFor
{
    public int FrameId;
    public bool ForceUpdate;
    public MemoryTreeInstance[] Machines;
    public float DT;

    public void Execute(int index)
    {
        int found = -1;
        for (int i = 0; i < Machines.Length; i++)
        {
            if (Machines[i].myDef == null)
                continue;
            // The pre-increment makes the first defined machine match index 0. For example, with
            // definitions null, set, set, index 1 picks element 2.
            if (++found == index)
            {
                Machines[i].SimUpdate(DT);
                return;
            }
        }
    }
}
