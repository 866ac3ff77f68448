/*
 * Slot allocation, storage growth and pool lookup for a typed machine list, plus a visibility
 * refresh that compares the new visible set with the previous one before replacing it.
 */
using System;
using System.Collections.Generic;
using Unity.Collections;

public partial class MachineInstanceList<T, V>
{
    public const int INITIAL_CAPACITY = 16;

    MachineTypeEnum IMachineList.typeEnum => typeEnum;

    bool IMachineList.hasBuiltOrErased => hasBuiltOrErased;

    public readonly List<int> allUsedIndices = new List<int>();

    public bool UpdateGPUPerformance;
    public GPUI_DataStructs.GPUInstancerFunctionality gpuiFunctionality;
    public MachineVisuals<T, V> prefabResIRef;
    public int maxNumVisualInstances = -1;
    public float[] myDynamicConstants;
    public static readonly float[] defaultDynamicConstants = new float[0];
    public readonly List<VisualSubsector> visualSubsectors = new List<VisualSubsector>();

    public MachineVisuals<T, V> instanceVisualRef => sourceDef == null ? null : sourceDef.visualsPrefab;

    /// <summary>
    /// An empty list first gets a default subsector, so any out-of-range index, negatives included,
    /// can fall back to entry 0.
    /// </summary>
    public VisualSubsector GetSubsectorOrFirst(int index)
    {
        if (visualSubsectors.Count == 0)
            visualSubsectors.Add(new VisualSubsector());
        return index >= 0 && index < visualSubsectors.Count ? visualSubsectors[index] : visualSubsectors[0];
    }

    /// <summary>
    /// Grows both arrays to the larger of count and double the current length: length 16 with count
    /// 17 gives 32, and count 40 gives 40.
    /// </summary>
    public void EnsureCapacity(int count)
    {
        if (myArray.Length >= count)
            return;
        int newLength = Math.Max(count, myArray.Length * 2);
        Array.Resize(ref myArray, newLength);
        Array.Resize(ref visualsList, newLength);
    }

    /// <summary>
    /// Reuses the lowest freed index, found by a linear scan. Otherwise it appends default per-slot
    /// entries and returns the old curCount, so with curCount 5 the new slot is 5 and curCount
    /// becomes 6.
    /// </summary>
    public int TakeFreeIndex()
    {
        if (unusedIndices.Count > 0)
        {
            int index = int.MaxValue;
            foreach (int unused in unusedIndices)
                index = Math.Min(index, unused);
            unusedIndices.Remove(index);
            return index;
        }
        EnsureCapacity(curCount + 1);
        IsActive.Add(false);
        IndexAmongMyType.Add(-1);
        InstancesBounds.Add(default);
        return curCount++;
    }

    public Stack<MachineVisuals<T, V>> GetVisualsPool(V def)
    {
        // A definition not in allMyResTypes gives -1, which is clamped to pool 0. Any missing
        // pools up to the index are created empty.
        int poolIndex = Math.Max(allMyResTypes.IndexOf(def), 0);
        if (visualsPools.Length <= poolIndex)
        {
            int oldLength = visualsPools.Length;
            Array.Resize(ref visualsPools, poolIndex + 1);
            for (int i = oldLength; i < visualsPools.Length; i++)
                visualsPools[i] = new Stack<MachineVisuals<T, V>>();
        }
        return visualsPools[poolIndex];
    }

    void UpdateVisibleIndices(NativeArray<bool> isChunkVisible, NativeList<int> visibleIndices, NativeList<int> addedIndices, NativeList<int> removedIndices)
    {
        NativeArray<bool> isCurrentlyVisible = new NativeArray<bool>(curCount, Allocator.Persistent);
        NativeList<int> currentlyVisible = new NativeList<int>(curCount, Allocator.Persistent);
        ScheduleCalculateVisibility(isChunkVisible, isCurrentlyVisible, currentlyVisible);
        ScheduleVisibleIndicesChanges(isCurrentlyVisible, visibleIndices, currentlyVisible, addedIndices, removedIndices, default).Complete();
        // visibleIndices must still hold the previous set while the change job compares against
        // it, so it is cleared and refilled only after Complete.
        visibleIndices.Clear();
        for (int i = 0; i < currentlyVisible.Length; i++)
            visibleIndices.Add(currentlyVisible[i]);
        currentlyVisible.Dispose();
        isCurrentlyVisible.Dispose();
    }
}
