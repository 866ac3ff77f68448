/*
 * Holds a list of processor state entries, each wrapping one active flag that IsProcessorActive
 * returns.
 */
using System.Collections.Generic;

public class MachineProcessorStateChangeActionPlanner
{
    public struct ProcessorStateInfo
    {
        public bool isActive;

        public bool IsProcessorActive()
        {
            return isActive;
        }
    }

    public List<ProcessorStateInfo> info = new List<ProcessorStateInfo>();
}
