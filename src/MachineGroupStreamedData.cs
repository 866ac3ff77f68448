/*
 * Holds a job handle for a machine group's streamed data.
 */
using Unity.Jobs;

public struct MachineGroupStreamedData
{
    public JobHandle jobSafetyHandle;
}
