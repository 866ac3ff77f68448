/*
 * Holds a beacon's state: only the grid, power and common machine parts plus its definition. It
 * owns no inventories, reports a fixed efficiency of 1 and does nothing on simulation ticks. Its
 * behaviour therefore rests entirely on those shared parts.
 */
using RFLib;
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

[Serializable]
public struct BeaconInstance : IMachineInstance<BeaconInstance, BeaconDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    /// <summary>
    /// Shared definition reference; SetGameObjReference writes onto it, so the stored object is
    /// common to all beacons that use it.
    /// </summary>
    public BeaconDefinition _myDef;
    public BeaconDefinition myDef 
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _myDef;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _myDef = value;
        }
    }

    public FunctionContainerForMachineInstance<BeaconInstance> funcStruct
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return myDef.funcContainer;
        }
    }

    #region INIT_STUFF

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref BeaconInstance inst)
    {
        return ref inst.commonInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref BeaconInstance inst)
    {
        return ref inst.gridInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref BeaconInstance inst)
    {
        return ref inst.powerInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo()
    {
        return gridInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo)
    {
        gridInfo = newGridInfo;
    }

    public int numInventories
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Zero inventories, so any loop over numInventories visits none.
            return 0;
        }
    }
    public float curEfficiency
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Fixed at 1, regardless of definition or power.
            return 1;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj)
    {
        //NOTING I don't like that this is stateful information...not what a struct is meant for
        _myDef.currentMachine = obj;
    }

    #endregion

    #region LOGIC_STUFF

    /// <summary>
    /// Empty, so beacons have no per-tick logic.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in BeaconInstance src)
    {
        // Copies the four parts a beacon has; the explicit interface version below does the same.
        commonInfo = src.commonInfo;
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        _myDef = src.myDef;
    }

    #endregion

    #region BUILD_STUFF

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineInstance<BeaconInstance>.CopyFrom(in BeaconInstance src)
    {
        commonInfo = src.commonInfo;
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        _myDef = src.myDef;
    }

    #endregion
}
