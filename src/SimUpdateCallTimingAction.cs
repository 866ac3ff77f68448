/*
 * Delays a callback by a number of simulation updates. The constructor registers the action in
 * pending and adds the machine to the given list once, and RunDue counts down and fires due
 * actions.
 */
using System;
using System.Collections.Generic;

public class SimUpdateCallTimingAction
{
    public static readonly List<SimUpdateCallTimingAction> pending = new List<SimUpdateCallTimingAction>();

    public Action<float> action;
    public GenericMachineInstanceRef machineRef;
    public int simUpdatesLeft;

    public SimUpdateCallTimingAction(Action<float> action, GenericMachineInstanceRef machineRef, List<GenericMachineInstanceRef> accessibleBuildings, int simUpdatesToWait)
    {
        this.action = action;
        this.machineRef = machineRef;
        simUpdatesLeft = simUpdatesToWait;
        if (!accessibleBuildings.Contains(machineRef))
            accessibleBuildings.Add(machineRef);
        pending.Add(this);
    }

    public static void RunDue(float deltaTime)
    {
        // Runs backwards so RemoveAt skips nothing, and entries added by a callback land past i
        // and wait for the next call.
        for (int i = pending.Count - 1; i >= 0; i--)
        {
            SimUpdateCallTimingAction timing = pending[i];
            // A wait of 3 runs on the third call, and 0 or 1 runs on the first. Entries whose
            // machine is no longer valid are dropped without running.
            if (--timing.simUpdatesLeft > 0)
                continue;
            pending.RemoveAt(i);
            if (timing.machineRef.isValid)
                timing.action(deltaTime);
        }
    }
}
