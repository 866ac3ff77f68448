/*
 * Per-cable state struct held by the machine list: placement, power, common info, its definition,
 * the state of each end, splitter connections, a matrix buffer and callbacks. The ref accessors
 * return fields of the instance passed in, not of this, so callers must pass the stored element by
 * ref for writes to land there. CopyFrom assigns field by field, so the arrays and class-typed
 * fields then point to the same objects as the source.
 */
using System;
using UnityEngine;

[Serializable]
public struct HighVoltageCableInstance : IMachineInstance<HighVoltageCableInstance, HighVoltageCableDefinition>, IGenericVisualMachineInstance<HighVoltageCableInstance, HighVoltageCableDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public HighVoltageCableDefinition _myDef;
    public HvcConnectionState startConnectionState;
    public HvcConnectionState endConnectionState;
    public HighVoltageCableDefinition.HvcSplitterConnection[] connectionSplitterList;
    public Matrix4x4[] cableMatrices;
    public HvcFunctionContainer cableFunctions;

    public HighVoltageCableDefinition myDef
    {
        get => _myDef;
        set => _myDef = value;
    }

    /// <summary>
    /// The public property gives the cable-specific container; the explicit interface version below
    /// returns the same object typed as the base container.
    /// </summary>
    public HvcFunctionContainer funcStruct => cableFunctions;

    FunctionContainerForMachineInstance<HighVoltageCableInstance> IMachineInstance<HighVoltageCableInstance, HighVoltageCableDefinition>.funcStruct => cableFunctions;

    /// <summary>
    /// Reads Length directly, so resourceInventories must be set first.
    /// </summary>
    public int numInventories => commonInfo.resourceInventories.Length;

    public ref CommonMachineInfo GetCommonInfoRef(ref HighVoltageCableInstance inst)
    {
        return ref inst.commonInfo;
    }

    public ref GridInfo GetGridInfoRef(ref HighVoltageCableInstance inst)
    {
        return ref inst.gridInfo;
    }

    public ref PowerInfo GetPowerInfoRef(ref HighVoltageCableInstance inst)
    {
        return ref inst.powerInfo;
    }

    public GridInfo GetMyGridInfo()
    {
        // Returns a copy; use GetGridInfoRef to change the stored value in place.
        return gridInfo;
    }

    public void SetMyGridInfo(GridInfo newGridInfo)
    {
        // Being a struct method, this changes only the variable it is called on.
        gridInfo = newGridInfo;
    }

    public void SetGameObjReference(GameObject obj)
    {
        commonInfo.myGameObject = obj;
    }

    public void CopyFrom(in HighVoltageCableInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
        _myDef = src._myDef;
        startConnectionState = src.startConnectionState;
        endConnectionState = src.endConnectionState;
        connectionSplitterList = src.connectionSplitterList;
        cableMatrices = src.cableMatrices;
        cableFunctions = src.cableFunctions;
    }
}
