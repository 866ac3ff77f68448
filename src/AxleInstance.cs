/*
 * Value-type machine record for an axle that bundles grid, power and common info with its
 * connector and definition. The ref accessors return fields of the passed instance rather than of
 * this copy, so callers can edit stored instances in place.
 */
using System;
using UnityEngine;

[Serializable]
public struct AxleInstance : IMachineInstance<AxleInstance, AxleDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public AxleDefinition _myDef;
    public AxleConnector axleConnector;

    public AxleDefinition myDef
    {
        get => _myDef;
        set => _myDef = value;
    }

    /// <summary>
    /// Reads the function container from the definition, so a null definition throws.
    /// </summary>
    public FunctionContainerForMachineInstance<AxleInstance> funcStruct => myDef.funcContainer;

    public int numInventories => commonInfo.resourceInventories.Length;

    public ref CommonMachineInfo GetCommonInfoRef(ref AxleInstance inst)
    {
        return ref inst.commonInfo;
    }

    public ref GridInfo GetGridInfoRef(ref AxleInstance inst)
    {
        return ref inst.gridInfo;
    }

    public ref PowerInfo GetPowerInfoRef(ref AxleInstance inst)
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

    public void CopyFrom(in AxleInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
        // AxleConnector is a class, so the copy shares the source's connector object rather than
        // cloning it.
        axleConnector = src.axleConnector;
    }
}
