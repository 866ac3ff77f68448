/*
 * Per-machine state of a water wheel, held by value. It carries the usual grid, power and
 * common-info blocks, plus an axle connector that the definition links to and unlinks from nearby
 * wheels on build and deconstruct. Its methods expose these blocks by ref and copy them between
 * instances.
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

[Serializable]
public struct WaterWheelInstance : IMachineInstance<WaterWheelInstance, WaterWheelDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public WaterWheelDefinition _myDef;
    /// <summary>
    /// Connector linking this wheel to nearby wheels. The definition starts it open-ended and
    /// updates it on build and deconstruct.
    /// </summary>
    public AxleConnector axleConnector;
    
    #region Required Definition Code

    public WaterWheelDefinition myDef
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _myDef;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => _myDef = value;
    }
    
    public FunctionContainerForMachineInstance<WaterWheelInstance> funcStruct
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
    public ref CommonMachineInfo GetCommonInfoRef(ref WaterWheelInstance inst)
    {
        return ref inst.commonInfo;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref WaterWheelInstance inst)
    {
        return ref inst.gridInfo;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref WaterWheelInstance inst)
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
    /// Fixed at 1: water wheels have no efficiency setting.
    /// </summary>
    public float curEfficiency
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => 1f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj) { commonInfo.myGameObject = obj; }
    
    #endregion Common Machine Info/Function Code

    /// <summary>
    /// Copies every block including the connector, but not _myDef, so the target keeps its own
    /// definition.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in WaterWheelInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
        axleConnector = src.axleConnector;
    }
}
