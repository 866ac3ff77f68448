/*
 * Conveyor list helpers. Reading list lazily fills unused slots and grows the process-order, hub,
 * visual and hub-candidate arrays to match myArray's size. Also provides lookup by machine id,
 * reordering of belt or hub process orders after a conveyor is destroyed, and matrix builders that
 * place a belt at its grid pose, with local matrices taken from the bezier midpoint.
 */
using System;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

public partial class ConveyorMachineList
{
    public struct ColliderGpuData
    {
        public int machineIndex;
        public int instanceId;
    }

    public struct MachineOffset
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public bool shouldDrawMachinesInConstruction;
    public int startNumToSimulate;
    public int firstInactiveColliderIndex;
    public GPUI_Collider_Holder.SharedColliderData[] sharedColliderData = new GPUI_Collider_Holder.SharedColliderData[0];
    public Matrix4x4[] localDynamicMatrices = new Matrix4x4[12];
    public MachineOffset[] actualDynamicMachineOffsets = { new MachineOffset { rotation = Quaternion.identity } };

    public ConveyorDefinition myDef => sourceDef;

    /// <summary>
    /// The same array as list, so reading it also runs SyncCapacity.
    /// </summary>
    public ConveyorInstance[] hubConnsToBelts => list;

    /// <summary>
    /// Also syncs first; this is the array's capacity, not the number of live belts.
    /// </summary>
    public int actualSize => list.Length;

    public ConveyorInstance[] list
    {
        get
        {
            SyncCapacity();
            return myArray;
        }
    }

    /// <summary>
    /// Counts seen at the last slot scan; -1 puts them out of step with any non-negative count.
    /// </summary>
    int filledCount = -1;
    int filledUnused = -1;

    void SyncCapacity()
    {
        // Rescans only when the live count or the free-index count has changed since the last
        // scan.
        if (filledCount != curCount || filledUnused != unusedIndices.Count)
        {
            filledCount = curCount;
            filledUnused = unusedIndices.Count;
            for (int i = 0; i < myArray.Length; i++)
            {
                // Unused slots without connections get empty arrays and this list's definition, so
                // readers do not meet null arrays.
                if (myArray[i].hubConns == null && !IsValidIndex(i))
                {
                    myArray[i].hubConns = new ConveyorConnection[0];
                    myArray[i].hubStates = new ConveyorInstance.HubConnType[0];
                    myArray[i]._myDef = sourceDef;
                }
            }
        }
        int size = myArray.Length;
        // The order arrays are grown only when they exist and are smaller than myArray; they are
        // never shrunk.
        if (beltProcessOrder == null || beltProcessOrder.Length >= size)
            return;
        int oldSize = beltProcessOrder.Length;
        Array.Resize(ref beltProcessOrder, size);
        // New slots are appended in index order; for example, growing from 4 to 8 adds 4, 5, 6 and
        // 7.
        for (int i = oldSize; i < size; i++)
            beltProcessOrder[i] = i;
        int[] hubs = new int[size];
        int shift = size - oldSize;
        // Hub entries stay at the tail. For example, growing from 4 to 8 with firstHubIndex 3
        // copies one entry to index 7, and firstHubIndex becomes 7.
        Array.Copy(hubsToProcess, firstHubIndex, hubs, firstHubIndex + shift, oldSize - firstHubIndex);
        hubsToProcess = hubs;
        firstHubIndex += shift;
        Array.Resize(ref resVisuals, size);
        // Each new slot gets its own visual list.
        for (int i = oldSize; i < size; i++)
            resVisuals[i] = new List<ResVisualData>();
        Array.Resize(ref hubInputCandidates, size);
    }

    public int IndexOfMachine(uint machineId)
    {
        for (int i = 0; i < curCount; i++)
        {
            // Only active slots below curCount are checked; returns the first id match, or -1.
            if (IsActive[i] && myArray[i].commonInfo.myMachineId == machineId)
                return i;
        }
        return -1;
    }

    public int[] OnConveyorDestroyed(int rangeMark, int[] order)
    {
        // Passing hubsToProcess itself selects hub mode; any other array is treated as a belt
        // order.
        bool hubs = order == hubsToProcess;
        List<int> live = new List<int>();
        foreach (int index in order)
        {
            // Keeps the old order's valid entries whose hub status matches, and drops duplicates.
            if (index >= 0 && IsValidIndex(index) && myArray[index].isHub == hubs && !live.Contains(index))
                live.Add(index);
        }
        for (int i = 0; i < curCount; i++)
        {
            // Then adds, in index order, any valid matching index not yet present.
            if (IsValidIndex(i) && myArray[i].isHub == hubs && !live.Contains(i))
                live.Add(i);
        }
        List<int> rest = new List<int>();
        // Indices missing from live fill the remaining places, in ascending order.
        for (int i = 0; i < order.Length; i++)
        {
            if (!live.Contains(i))
                rest.Add(i);
        }
        if (hubs)
        {
            // Hubs put live entries last and keep the final order.Length items. For example,
            // length 4 with live [2] gives [0,1,3,2].
            rest.AddRange(live);
            return rest.GetRange(rest.Count - order.Length, order.Length).ToArray();
        }
        // Belts put live entries first and keep the first order.Length items.
        live.AddRange(rest);
        return live.GetRange(0, order.Length).ToArray();
    }

    public ConveyorInstance FastGetConveyorInstance(ConveyorInstance conveyor)
    {
        return conveyor.Deref();
    }

    public BeltPlacement FastGetMachineInfo(ConveyorInstance conveyor)
    {
        return new BeltPlacement { position = conveyor.gridInfo.originGridCoord, rotation = conveyor.gridInfo.rotation };
    }

    public float EvaluateNormalRes(HubInputCandidate candidate, ResTransportData res)
    {
        return res.pos;
    }

    /// <summary>
    /// Returns 0 when the output belt has more than the minimum gap behind its last resource;
    /// otherwise returns 1000.
    /// </summary>
    public float EvaluateOutputRes(HubInputCandidate candidate, ConveyorConnection outputRef, ConveyorConnection inputRef)
    {
        return outputRef.conv.GetSpacingBefore() > MIN_RESOURCE_SEPARATION ? 0f : 1000f;
    }

    public float4 ConstructAndScheduleJobForConstructionAnimationData(ref StreamedMatrixData streamedMatrixData, NativeArray<JobHandle> inputDependencies)
    {
        return new float4(0f, 0f, 0f, 1f);
    }

    public float GetDynamicHeightScale(Mesh mesh, float animationProgress)
    {
        // Without a mesh the scale is 1; otherwise it equals the animation progress.
        return mesh == null ? 1f : animationProgress;
    }

    public void SendGpuiWorldMatricesForMachine(int count, NativeArray<float4x4> worldMatrices, Vector4 propBuffer, GPUI_Manager.DataForGPUI data)
    {
        // Appends at most count matrices, bounded by the array's length.
        for (int i = 0; i < count && i < worldMatrices.Length; i++)
            data.objectMatrices.Add(worldMatrices[i]);
    }

    public void SendGpuiLocalMatricesForMachine(int count, NativeArray<float4x4> localMatrices, float4 animationData, Matrix4x4 offset, float extraData, GPUI_Manager.DataForGPUI data)
    {
        // Each local matrix is premultiplied by offset, so offset applies after the local
        // transform.
        for (int i = 0; i < count && i < localMatrices.Length; i++)
            data.objectMatrices.Add((float4x4)(offset * (Matrix4x4)localMatrices[i]));
    }

    public ColliderGpuData GetGPUDataForCollider(int colliderIndex)
    {
        return GetGPUData(colliderIndex);
    }

    public ColliderGpuData GetGPUData(int index)
    {
        // Valid slots map to their own index for both ids; any other index gives -1 for both.
        return IsValidIndex(index) ? new ColliderGpuData { machineIndex = index, instanceId = index } : new ColliderGpuData { machineIndex = -1, instanceId = -1 };
    }

    public void FindHubRootPosition(out Vector3 hubRoot)
    {
        // Uses the origin of the first hub in process order, or zero when no hubs are active.
        hubRoot = numActiveHubs > 0 ? (Vector3)myArray[hubsToProcess[firstHubIndex]].gridInfo.originGridCoord : Vector3.zero;
    }

    public int GetFirst(int index)
    {
        return Math.Max(index, 0);
    }

    public void CalculateWorldMatricesForBezier(int index, out Matrix4x4 worldMatrix, out Matrix4x4 localMatrix, Vector3 hubRoot = default)
    {
        // The ref avoids copying the struct out of the array.
        ref ConveyorInstance belt = ref myArray[index];
        belt.RunBezier(0.5f, out Vector3 position, out Quaternion rotation);
        localMatrix = Matrix4x4.TRS(position + hubRoot, rotation, Vector3.one);
        // World is the grid placement times the local curve pose, so the local part applies first.
        worldMatrix = Matrix4x4.TRS(belt.gridInfo.originGridCoord, belt.gridInfo.rotation, Vector3.one) * localMatrix;
    }

    public static void updateGpuiFunctionWorldMatricesInternal(ConveyorMachineList list, ref ConveyorInstance curInst, int floats, Vector4 floatData, ref Span<Matrix4x4> worldMatrices, Vector3 hubRoot = default)
    {
        Matrix4x4 world = Matrix4x4.TRS(curInst.gridInfo.originGridCoord, curInst.gridInfo.rotation, Vector3.one);
        // Fills every slot with the same grid placement matrix.
        for (int i = 0; i < worldMatrices.Length; i++)
            worldMatrices[i] = world;
    }
}
