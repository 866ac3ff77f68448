/*
 * Singleton that holds an environment map keyed by voxel, plus queries that go through
 * MachineManager.Instance to find machines at a cell or in an area. Each query treats a missing
 * MachineManager as no result.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridManager
{
    public static GridManager Instance = new GridManager();

    public GridInfo gridInfoRef;
    public readonly Dictionary<Vector3Int, EnvMapSquareData> envMap = new Dictionary<Vector3Int, EnvMapSquareData>();

    public static bool IsPowerStepperAt(UnityEngine.Vector3Int originGridCoord)
    {
        MachineManager manager = MachineManager.Instance;
        // True only for a VoltageStepper occupying exactly that cell.
        return manager != null && manager.TryGetMachineAt(originGridCoord, out GenericMachineInstanceRef machineRef) && machineRef.machineType == MachineTypeEnum.VoltageStepper;
    }

    public bool TryGetMachineSetWithGridSearch<T>(HashSet<GenericMachineInstanceRef> machines, Vector3Int origin, int rangeLeft, int rangeRight, int rangeBack, int rangeForward) where T : struct, IMachineInstance<T>
    {
        // The set is cleared first, so it never keeps old entries, even when the method returns
        // false early.
        machines.Clear();
        MachineManager manager = MachineManager.Instance;
        if (manager == null)
            return false;
        manager.CollectMachinesInArea(origin, rangeLeft, rangeRight, rangeBack, rangeForward, machines);
        // Keeps only machines whose list is typed for T.
        machines.RemoveWhere(machine => !(machine.instListRef is ITypedMachineList<T>));
        return machines.Count > 0;
    }

    public EnvMapSquareData GetCommonGridCoord(Vector3 rawPos)
    {
        // The raw position is rounded to the nearest voxel; the result is null when that cell has
        // no entry.
        return envMap.TryGetValue(Vector3Int.RoundToInt(rawPos), out EnvMapSquareData data) ? data : null;
    }
}
