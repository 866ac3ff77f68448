/*
 * Defines a machine type with no inventories or crafting of its own. The definition registers only
 * a per-tick update, and that update changes no state. The instance carries the usual grid, power
 * and common-info blocks. Whether it is stepping voltage is not stored anywhere: every read asks
 * GridManager about the machine's origin cell.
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

/// <summary>
/// Per-type settings and hooks. It keeps the base instance setup and adds nothing to a new
/// instance.
/// </summary>
public class VoltageStepperDefinition : MachineDefinition<VoltageStepperInstance, VoltageStepperDefinition>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ShouldTieIdleAudioWithIsOnState() { return true; }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType() { return _MachineTypeEnum; }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref VoltageStepperInstance newInstance)
    {
        base.InitInstance(ref newInstance);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CacheUpdateDelegates()
    {
        // The lambda takes the instance by ref, so the delegate works on the stored struct.
        SimUpdateFunc = (ref VoltageStepperInstance inst, float dt) => inst.SimUpdate(dt);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static unsafe void UpdateStreamedVisuals(ref VoltageStepperInstance inst, Span<Matrix4x4> dynamicLocalMatrices, ref StreamedMachineData<VoltageStepperInstance, VoltageStepperDefinition> streamedData, float dt)
    {

    }
}

/// <summary>
/// Per-machine state held by value. CopyFrom and the ref getters below are the ways it is copied or
/// edited in place.
/// </summary>
[Serializable]
public struct VoltageStepperInstance : IMachineInstance<VoltageStepperInstance, VoltageStepperDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public VoltageStepperDefinition _myDef;

    #region Required Definition Code

    public VoltageStepperDefinition myDef
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _myDef;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => _myDef = value;
    }
    
    public FunctionContainerForMachineInstance<VoltageStepperInstance> funcStruct
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => myDef.funcContainer;
    }
    #endregion

    #region Common Machine Info/Function Code

    /// <summary>
    /// Returns a ref into the instance passed in, not into this, so callers change the stored
    /// machine directly.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref VoltageStepperInstance inst)
    {
        return ref inst.commonInfo;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref VoltageStepperInstance inst)
    {
        return ref inst.gridInfo;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref VoltageStepperInstance inst)
    {
        return ref inst.powerInfo;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo() { return gridInfo; }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) { gridInfo = newGridInfo; }
    
    public int numInventories
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => commonInfo.resourceInventories.Length;
    }

    /// <summary>
    /// Fixed at 1: this machine has no efficiency setting.
    /// </summary>
    public float curEfficiency
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => 1f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj) { commonInfo.myGameObject = obj; }
    
    #endregion Common Machine Info/Function Code

    public bool isOn
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => commonInfo.isOn;
    }

    /// <summary>
    /// Calls GridManager on every read, so the answer follows the grid's current state at the
    /// origin cell and is never cached.
    /// </summary>
    public bool isSteppingVoltage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => GridManager.IsPowerStepperAt(gridInfo.originGridCoord);
    }

    /// <summary>
    /// Copies grid, power and common info, but not _myDef, so the target keeps its own definition.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in VoltageStepperInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
    {
        
    }
}
