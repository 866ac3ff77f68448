/*
 * Sets the number of checks per tree and a job batch size, and holds a shared static list of
 * active trees and a job handle.
 */
using System.Collections.Generic;
using Unity.Jobs;

public partial class MemoryTreeMachineList
{
    public const int ChecksPerTree = 8;
    public const int JobBatchSize = 16;

    public static readonly List<MemoryTreeInstance> currentlyActiveList = new List<MemoryTreeInstance>();

    public JobHandle JobHandle;
}
