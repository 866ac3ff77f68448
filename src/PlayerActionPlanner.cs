/*
 * Shared planner that stores sub-planners of any type by integer id, plus an ordered list of
 * machine reactivation actions.
 */
using System.Collections.Generic;

public class PlayerActionPlanner
{
    public static readonly PlayerActionPlanner Singleton = new PlayerActionPlanner();

    public readonly Dictionary<int, object> subPlanners = new Dictionary<int, object>();
    public readonly List<MachineReactivationAction> actions = new List<MachineReactivationAction>();

    public bool TryGetSubPlanner<T>(int id, out T subPlanner) where T : class
    {
        // A missing id and a stored object of another type both give null and false.
        subPlanner = subPlanners.TryGetValue(id, out object planner) ? planner as T : null;
        return subPlanner != null;
    }

    public void AddAction(MachineReactivationAction action)
    {
        // Actions are appended in call order, and duplicates are kept.
        actions.Add(action);
    }
}
