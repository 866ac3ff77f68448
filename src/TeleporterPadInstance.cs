/*
 * Value-type state of one teleporter pad: grid placement, power, common machine data and its
 * definition. The Get...Ref methods return references into the instance passed in, not into this,
 * so generic machine code can edit fields in place without copying the struct.
 */
using System;
using UnityEngine;

[Serializable]
public struct TeleporterPadInstance : IMachineInstance<TeleporterPadInstance, TeleporterPadDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public TeleporterPadDefinition _myDef;

    public TeleporterPadDefinition myDef
    {
        get => _myDef;
        set => _myDef = value;
    }

    /// <summary>
    /// Reads funcContainer through myDef, so the definition must be set first.
    /// </summary>
    public FunctionContainerForMachineInstance<TeleporterPadInstance> funcStruct => myDef.funcContainer;

    /// <summary>
    /// Requires resourceInventories to be assigned; reading Length on a null array throws.
    /// </summary>
    public int numInventories => commonInfo.resourceInventories.Length;

    public ref CommonMachineInfo GetCommonInfoRef(ref TeleporterPadInstance inst)
    {
        return ref inst.commonInfo;
    }

    public ref GridInfo GetGridInfoRef(ref TeleporterPadInstance inst)
    {
        return ref inst.gridInfo;
    }

    public ref PowerInfo GetPowerInfoRef(ref TeleporterPadInstance inst)
    {
        return ref inst.powerInfo;
    }

    public GridInfo GetMyGridInfo()
    {
        return gridInfo;
    }

    public void SetMyGridInfo(GridInfo newGridInfo)
    {
        gridInfo = newGridInfo;
    }

    public void SetGameObjReference(GameObject obj)
    {
        commonInfo.myGameObject = obj;
    }

    /// <summary>
    /// Copies the grid, power and common info but leaves _myDef unchanged.
    /// </summary>
    public void CopyFrom(in TeleporterPadInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
    }
}
