/*
 * One shared instance lazily creates and caches a VisualMachineTypeManager for each builder-info
 * type V. T plays no part in the lookup, so calls with the same V but different T get the same
 * manager.
 */
using System;
using System.Collections.Generic;

public class VisualMachineManager
{
    public static VisualMachineManager instance = new VisualMachineManager();

    readonly Dictionary<Type, VisualMachineTypeManager> managers = new Dictionary<Type, VisualMachineTypeManager>();

    public VisualMachineTypeManager GetManagerForMachine<V, T>() where V : BuilderInfo where T : struct
    {
        if (!managers.TryGetValue(typeof(V), out VisualMachineTypeManager manager))
            managers[typeof(V)] = manager = new VisualMachineTypeManager();
        return manager;
    }
}
