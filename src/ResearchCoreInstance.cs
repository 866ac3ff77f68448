/*
 * Serializable value type for one research core's grid, power and common data; the Get...Ref
 * methods return references into the instance passed by ref, so stored copies can be edited in
 * place.
 */
using System;
using UnityEngine;

[Serializable]
public struct ResearchCoreInstance : IMachineInstance<ResearchCoreInstance, ResearchCoreDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public ResearchCoreDefinition _myDef;

    public ResearchCoreDefinition myDef
    {
        get => _myDef;
        set => _myDef = value;
    }

    /// <summary>
    /// Forwards to the definition, so myDef must be set.
    /// </summary>
    public FunctionContainerForMachineInstance<ResearchCoreInstance> funcStruct => myDef.funcContainer;

    /// <summary>
    /// Counts whatever inventories commonInfo holds; the array must be non-null.
    /// </summary>
    public int numInventories => commonInfo.resourceInventories.Length;

    public ref CommonMachineInfo GetCommonInfoRef(ref ResearchCoreInstance inst)
    {
        return ref inst.commonInfo;
    }

    public ref GridInfo GetGridInfoRef(ref ResearchCoreInstance inst)
    {
        return ref inst.gridInfo;
    }

    public ref PowerInfo GetPowerInfoRef(ref ResearchCoreInstance inst)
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
    /// Copies the grid, power and common info blocks from src.
    /// </summary>
    public void CopyFrom(in ResearchCoreInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
    }
}
