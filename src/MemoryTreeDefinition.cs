/*
 * Definition for memory tree machines. It sets up each new instance's arrays and ids, adds an
 * off-area pipe at every core place on build and removes those pipes on deconstruct. SimUpdate
 * counts the effect timer down and, once ScheduleUpdate has been called, recomputes totalEffect
 * from the built cores plus the tree's pending cores. The NonSerialized fields belong to the
 * definition, so every tree using this definition shares them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MemoryTreeDefinition : MachineDefinition<MemoryTreeInstance, MemoryTreeDefinition>
{
    public class MemoryTreeFunctions : FunctionContainerForMachineInstance<MemoryTreeInstance>
    {
    }

    /// <summary>
    /// Sized to ChecksPerTree, which is eight entries.
    /// </summary>
    public Vector3Int[] corePlaces = new Vector3Int[MemoryTreeMachineList.ChecksPerTree];
    public float coreEffectDuration = 1f;

    /// <summary>
    /// Runtime state that is not saved with the definition.
    /// </summary>
    [NonSerialized] public float coreEffectTimer;
    [NonSerialized] public float coreEffectSinceLastBuild;
    [NonSerialized] public float totalEffect;
    [NonSerialized] public bool updateScheduled;
    [NonSerialized] public readonly List<MemoryTreeInstance.PendingCore> builtCores = new List<MemoryTreeInstance.PendingCore>();

    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.MemoryTree;
    }

    public override MachineInstanceList<MemoryTreeInstance, MemoryTreeDefinition> GenerateMachineList()
    {
        return new MemoryTreeMachineList();
    }

    public override FunctionContainerForMachineInstance<MemoryTreeInstance> CreateResourceContainerImplementation()
    {
        return new MemoryTreeFunctions();
    }

    public override void InitInstance(ref MemoryTreeInstance newInstance)
    {
        base.InitInstance(ref newInstance);
        newInstance.pendingCores = new MemoryTreeInstance.PendingCore[MemoryTreeMachineList.ChecksPerTree];
        newInstance.corePlaces = new Vector3Int[MemoryTreeMachineList.ChecksPerTree];
        newInstance.affectedChunks = new HashSet<int>();
        // CoreId reuses the machine id and tags this tree's pipes, so RemoveCorePipe can find them
        // later.
        newInstance.CoreId = (int)newInstance.commonInfo.myMachineId;
        newInstance.PlaceId = newInstance.gridInfo.originGridCoord.GetHashCode();
        newInstance.canBuild = true;
        // Runs last, after the arrays it writes into have been created.
        newInstance.FillCorePlaces();
    }

    public override void OnBuild(MachineInstanceRef<MemoryTreeInstance> instRef, in SaveState.BuildableSaveData saveData)
    {
        ref MemoryTreeInstance inst = ref instRef.Get();
        // Adds one pipe per core place, each tagged with this tree's CoreId.
        foreach (Vector3Int place in inst.corePlaces)
            GameState.ConnectionSingleton.AddPipe(place, new OffAreaPipe { CoreId = inst.CoreId });
    }

    public override void OnDeconstruct(ref MemoryTreeInstance erasedInstance)
    {
        foreach (Vector3Int place in erasedInstance.corePlaces)
            RemoveCorePipe(place, erasedInstance.CoreId);
    }

    public void RemoveCorePipe(Vector3Int place, int coreId)
    {
        ConnectedMachinesNoInterrupt connected = GameState.ConnectionSingleton.GetConnectedMachinesNoInterruptAtVertex(place);
        // A null vertex lookup ends the loop at once.
        for (int i = 0; connected != null && i < connected.pipeCount; i++)
        {
            if (connected.pipes[i] is OffAreaPipe pipe && pipe.CoreId == coreId)
            {
                connected.Remove(pipe);
                // Only the first matching pipe at this vertex is removed.
                return;
            }
        }
    }

    public void ScheduleUpdate()
    {
        updateScheduled = true;
    }

    public void SimUpdate(int placeHash, float dt, MemoryTreeInstance inst, ref GridInfo gridInfo, ref PowerInfo powerInfo, Vector3Int basePlace, int coreId)
    {
        // Clamped so the timer never drops below zero.
        coreEffectTimer = Mathf.Max(0f, coreEffectTimer - dt);
        if (updateScheduled)
        {
            // Recomputed at most once per call, and only after ScheduleUpdate has set the flag.
            UpdateTotalEffect(inst);
            updateScheduled = false;
        }
    }

    public void AddCore(MemoryTreeInstance.PendingCore core, MemoryTreeInstance tree)
    {
        builtCores.Add(core);
    }

    public void UpdateTotalEffect(MemoryTreeInstance tree)
    {
        // Example: 3 built cores and 2 pending cores give 5.
        totalEffect = builtCores.Count + tree.pendingCoreCount;
    }
}
