/*
 * Defines water wheels, whose wheels link to each other through axle connectors. Building a wheel
 * searches within maxAxleExtensionAmount for other wheels and updates its connector against each
 * one. Deconstructing it removes it from each connected wheel's connector. Streamed visuals copy
 * stored mesh matrices into the dynamic slots each frame. IsAlignedWithAxlePort checks the cell
 * next to the aimed origin for an axle port and records any hit in GameManager.outPort.
 */
using System;
using Mirror;
using Unity.Collections;
using UnityEngine;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;
using Vector2Int = UnityEngine.Vector2Int;
using Vector3Int = UnityEngine.Vector3Int;

using System.Runtime.CompilerServices;
using Unity.Mathematics;


public class WaterWheelDefinition : MachineDefinition<WaterWheelInstance, WaterWheelDefinition>
{
    /// <summary>
    /// Reach in cells used by the builder's sweeps, the nearby-machine searches and
    /// IsAlignedWithAxlePort. The Min(1) attribute keeps the inspector value at 1 or more.
    /// </summary>
    [Header("Axle Port Settings")]
    [Min(1)]
    public int maxAxleExtensionAmount;
    public int torqueProduction;
    public struct WaterWheelOverrideSettings
    {
        //Replicate this settings structure for all instances
        public int torqueProduction;
    }
    
    [NonSerialized]
    public WaterWheelOverrideSettings runtimeSettings;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType() { return _MachineTypeEnum; }

    /// <summary>
    /// Copies torqueProduction into runtimeSettings, which is not serialized and reads 0 until this
    /// runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitOverrideSettings()
    {
        runtimeSettings.torqueProduction = torqueProduction;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref WaterWheelInstance newInstance)
    {
        base.InitInstance(ref newInstance);
        // Each new wheel starts with a default open-ended connector, so OnBuild and deconstruction
        // begin from a known port state.
        newInstance.axleConnector = AxleConnector.DefaultOpenEndedPort;
    }
        
    /// <summary>
    /// Before the base build runs, it updates this wheel's connector against every other valid
    /// wheel near its origin. tempMachineInstanceCache is a scratch set shared through GameManager,
    /// so it is only read right after the search fills it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBuild(MachineInstanceRef<WaterWheelInstance> instRef, in SaveState.BuildableSaveData saveData)
    {
        ref var instData = ref instRef.Get();

        if (GridManager.Instance.TryGetMachineSetWithGridSearch<WaterWheelInstance>(GameManager.Instance.tempMachineInstanceCache,
            instRef.Get().gridInfo.originGridCoord,
            instRef.Get().myDef.maxAxleExtensionAmount,
            instRef.Get().myDef.maxAxleExtensionAmount,
            instRef.Get().myDef.maxAxleExtensionAmount,
            instRef.Get().myDef.maxAxleExtensionAmount))
        {
            foreach (var nearbyInstance in GameManager.Instance.tempMachineInstanceCache)
            {
                // Skips invalid refs, and skips the wheel itself by comparing values with Equals.
                if (!nearbyInstance.isValid || nearbyInstance.Get<WaterWheelInstance>().Equals(instData))
                    continue;
                
                instRef.Get().axleConnector.UpdateAxlePort(nearbyInstance.Get<WaterWheelInstance>().axleConnector, ref instData, ref nearbyInstance.Get<WaterWheelInstance>());
            }
        }

        base.OnBuild(instRef, saveData);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDeconstruct(ref WaterWheelInstance erasedInstance)
    {
        ref var actualInstance = ref erasedInstance;
        
        // connections can be null, for example for a wheel that never linked to anything. The null
        // check avoids iterating a missing list.
        if (actualInstance.axleConnector.connections != null)
        {
            foreach (var nearbyInstance in actualInstance.axleConnector.connections)
            {
                var instance = nearbyInstance.machineRef.Get<WaterWheelInstance>();
                instance.axleConnector.RemoveAxlePort(ref actualInstance);
            }
        }
        
        base.OnDeconstruct(ref erasedInstance);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void RotateBy(ref WaterWheelInstance inst, int amount)
    {
        // Wraps the direction into the range 0–3: a direction of 3 plus 2 gives 5 % 4 = 1.
        inst.gridInfo.currentUncheckedDir = (byte)((inst.gridInfo.currentUncheckedDir + amount) % 4);
        base.RotateBy(ref inst, amount);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CacheUpdateDelegates()
    {
        UpdateTransformsFunc = UpdateTransforms;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static unsafe void UpdateStreamedVisuals(ref WaterWheelInstance inst, Span<Matrix4x4> dynamicLocalMatrices, ref StreamedMachineData<WaterWheelInstance, WaterWheelDefinition> streamedData, float dt)
    { 
        // Turns on every renderer, then copies each in-use mesh's stored local matrix into the
        // dynamic slot with the same index. The span must therefore be no longer than
        // instanceInUse.
        streamedData.cullRendererRef.ActivateAll();
        for (var i = 0; i < dynamicLocalMatrices.Length; i++)
        {
            dynamicLocalMatrices[i] = streamedData.localMatrices[streamedData.instanceInUse[i].meshIndex];
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateTransforms(ref WaterWheelInstance inst, ref StreamedMachineData<WaterWheelInstance, WaterWheelDefinition> streamedData)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SyncHologramTransformForWaterWheel(StreamedHologramData holo, ref GridInfo grid)
    {
    }

    /// <summary>
    /// Acts only on frames where GameManager.performedThisFrame is set. Each loop pass ends in a
    /// break or a return, so only extension 1 is tested. It returns false when no port is found, or
    /// when the axle at that cell has both its input and output free. Otherwise it records the port
    /// in outPort and the out values, and returns true.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsAlignedWithAxlePort(ref GridInfo MyGridInfo, BuilderInfo BuildInfoType, out int portIndex, out int length)
    {
        portIndex = -1;
        length = 0;
        
        if (GameManager.Instance.performedThisFrame)
        {
            var capturedPos = GameManager.Instance.TempHitPositionInAimedCell;
            var me = MyGridInfo;
            for (var extension = 1; extension <= MachineManager.Instance.DefinitionCast<WaterWheelDefinition>().maxAxleExtensionAmount; extension++)
            {
                var scaledDir = BuildInfoType.dir;
                // Scales x and z by the extension and zeroes y. For example, dir (1,0,0) with
                // extension 2 becomes (2,0,0).
                scaledDir.Scale(new Vector3Int(extension, 0, extension));
                GameManager.outPort = AxlePort.NullPort;
                // The checked cell is the origin plus the scaled direction, with y raised by the
                // hit point's height truncated to an int.
                me.currentUncheckedPos = (me.originGridCoord + scaledDir + new Vector3Int(0, (int)capturedPos.y, 0));
                if (MachineManager.Instance.DefinitionCast<AxleDefinition>()
                    .TryGetIndexOfAxlePort(ref capturedPos, me, out var portArrayIndex))
                {
                    var axlePortLocation = MachineManager.
                        Instance.DefinitionCast<AxleDefinition>().
                        GetAxlePortLocationFromGridData(me, portArrayIndex);
                    
                    if (MachineManager.Instance.DefinitionCast<AxleDefinition>()
                        .TryGetMachineFrom(me, out var axleInstance) &&
                        !axleInstance.Get().axleConnector.inputOccupied &&
                        !axleInstance.Get().axleConnector.outputOccupied)
                    {
                        return false;
                    }
                    
                    
                    GameManager.outPort = new AxlePort { portArrayIndex = portArrayIndex, worldPosition = axlePortLocation};
                    portIndex = portArrayIndex;
                    length = extension;
                    break;
                }

                return false;
            }

            return true;
        }

        return false;
    }
}
