/*
 * Keeps the per-type list of high voltage cable instances in step with the GPU instancing
 * pipeline. Init, Destroy and AddCollider each call the base list first and then recompute the
 * start and end connection indices, so those two fields match the list after each of these calls.
 * AddCollider also marks connectable colliders dirty, and that flag gates what
 * ScheduleJobsToPushGPUData schedules. Per-instance world matrices come from the instance's own
 * matrix function when one is set. That path also records where the cable ends, and when the end
 * plugs into a splitter the position comes from the splitter manager.
 */
using System;
using Unity.Collections;
using UnityEngine;

public partial class HighVoltageCableMachineList : MachineInstanceList<HighVoltageCableInstance, HighVoltageCableDefinition> {

    /// <summary>
    /// Filled by GetConnectionIndices and refreshed after Init, Destroy and AddCollider, so they
    /// reflect the list as of the last of those calls.
    /// </summary>
    public int startConnIndex, endConnIndex;

    public override void Init(HighVoltageCableDefinition machineDef) {
        base.Init(machineDef);
        // Runs after base.Init so the indices are read from the list the base has just set up.
        GetConnectionIndices(out startConnIndex, out endConnIndex);
    }

    public override void Destroy(int index, uint instance, bool showEraseAnimation = true) {
        base.Destroy(index, instance, showEraseAnimation);
        // Recomputed after the base removal so the indices match the list without the destroyed
        // instance.
        GetConnectionIndices(out startConnIndex, out endConnIndex);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void AddCollider(int addedColliderIndex, System.Span<Matrix4x4> worldMatrices) {
        base.AddCollider(addedColliderIndex, worldMatrices);
        GetConnectionIndices(out startConnIndex, out endConnIndex);
        // A new collider means connectable colliders need rechecking; while this flag stays set,
        // ScheduleJobsToPushGPUData pushes only for the DynamicMeshes update mode.
        this.isAnyConnectableCollidersDirty = true;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateMatrices(ref HighVoltageCableInstance inst, System.Span<Matrix4x4> localDynamicMatrices) {
        // Local matrices come from the definition's static visuals and are written into the
        // caller's span.
        inst.myDef.staticVisuals.GetLocalMatrices(inst, localDynamicMatrices);
    }

    /// <summary>
    /// The base version is not called, so an instance without a streaming function gets no update
    /// from this override.
    /// </summary>
    public override void UpdateGpuiFunction(ref HighVoltageCableInstance curInst,
                                 ref StreamedMachineData<HighVoltageCableInstance,
                                 HighVoltageCableDefinition> visData, float dt,
                                 GPUI_Manager.MachineGpuiUpdateType updateMode,
                                 System.Span<Matrix4x4> localDynamicMatrices) {
        //if the instance has a custom streaming function defined, call it here
        curInst.funcStruct.streamingFunc?.Invoke(ref curInst, ref visData, dt, updateMode, localDynamicMatrices);
    }

    public override void ScheduleJobsToPushGPUData(HighVoltageCableDefinition resourceType,
                                              GPUI_Manager.MachineGpuiUpdateType updateMode,
                                              ref StreamedMatrixData streamedMatrixData,
                                              NativeArray<Unity.Jobs.JobHandle> inputDependencies) {
        //for some resource types, we may want to instead specify a custom push function
        //to do non-standard stuff
        if (!this.isForceUpdating) {
            // Pushes through the base list when connectable colliders are clean, or for
            // DynamicMeshes regardless. Example: with the dirty flag set and any other mode
            // nothing is scheduled, and during a forced update nothing is scheduled in any mode.
            if (!this.isAnyConnectableCollidersDirty  | updateMode == GPUI_Manager.MachineGpuiUpdateType.DynamicMeshes)
                base.ScheduleJobsToPushGPUData(resourceType, updateMode, ref streamedMatrixData, inputDependencies);
        }
    }

    public override void UpdateGpuiFunctionWorldMatrices(ref HighVoltageCableInstance curInst,
                                              ref StreamedMachineData<HighVoltageCableInstance,
                                              HighVoltageCableDefinition> visData,
                                              GPUI_Manager gpuiMan,
                                              GPUI_Manager.MachineGpuiUpdateType updateMode,
                                              Span<Matrix4x4> worldMatrices) {
        // Cables with their own matrix function skip the base world-matrix path, and only slot 0
        // of worldMatrices is written here.
        if (curInst.funcStruct.updateMatricesFunc != null) {
            Span<Matrix4x4> cableMatrices = curInst.funcStruct.updateMatricesFunc.Invoke(ref curInst);
            CableMatrixStruct matrixStruct = cableMatrices[0];
            matrixStruct.GetMatrix(out worldMatrices[0]); // for caching later
            //cache the end matrix because other cables might need it to check if they're in range
            var e = curInst.gridInfo.endPos + curInst.myDef.staticVisuals.localPosOffset + curInst.gridInfo.originGridCoord;
            // Index 1 of connectionSplitterList holds the end side's splitter connection data.
            HighVoltageCableDefinition.HvcSplitterConnection endSplitterConns = curInst.connectionSplitterList[1];
            if (curInst.endConnectionState.isSplitter) {
                var splitterMan = VisualMachineManager.instance.GetManagerForMachine<HighVoltageCableDefinition, HighVoltageCableInstance>();
                // The manager is asked only once whether the end cable meets the splitter's end,
                // and hasInitializedIsEndCable then lets later frames skip the lookup.
                if (!endSplitterConns.hasInitializedIsEndCable) {
                    GenericMachineInstanceRef svRef = new GenericMachineInstanceRef(endSplitterConns.startSplitterInfo.startSplitterRef);
                    endSplitterConns.isEndCableConnectedToSplitterEnd = splitterMan.GetIfIsEndSplitter(svRef);
                    endSplitterConns.hasInitializedIsEndCable = true;
                }
                // In that case the grid-derived end position is replaced by the one the splitter
                // manager reports for this cable.
                if (endSplitterConns.isEndCableConnectedToSplitterEnd) {
                    GenericMachineInstanceRef svRef = new GenericMachineInstanceRef((IGenericVisualMachineInstance<HighVoltageCableInstance, HighVoltageCableDefinition>)curInst);
                    e = splitterMan.GetEndPosFromCable(svRef);
                }
            }
            // Stored as a translation-only matrix with identity rotation and unit scale, so
            // readers get just its position.
            visData.visDataB.endCableMatrix = Matrix4x4.TRS(e, Quaternion.identity, Vector3.one);
        } else {
            base.UpdateGpuiFunctionWorldMatrices(ref curInst, ref visData, gpuiMan, updateMode, worldMatrices);
        }
    }
}
