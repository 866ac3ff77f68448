/*
 * Serializable value type holding one production terminal's grid, power and common data. The
 * Get...Ref methods return references into the instance passed by ref rather than into this, so
 * callers can edit a stored copy in place; CopyFrom duplicates every field.
 */
using System;
using UnityEngine;

[Serializable]
public struct ProductionTerminalInstance : IMachineInstance<ProductionTerminalInstance, ProductionTerminalDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public ProductionTerminalDefinition _myDef;
    public int state;
    public float energy;
    public int configId;
    public bool isActive;

    public ProductionTerminalDefinition myDef
    {
        get => _myDef;
        set => _myDef = value;
    }

    /// <summary>
    /// Forwards to the definition, so myDef must be set.
    /// </summary>
    public FunctionContainerForMachineInstance<ProductionTerminalInstance> funcStruct => myDef.funcContainer;

    public int numInventories => 1;

    /// <summary>
    /// The tier number is read straight from state.
    /// </summary>
    public int myTierNum => state;

    /// <summary>
    /// numInventories is fixed at one, so the fuel slot is index 0 of
    /// commonInfo.resourceInventories.
    /// </summary>
    public ref Inventory GetFuelInventory()
    {
        return ref commonInfo.resourceInventories[0];
    }

    public ref CommonMachineInfo GetCommonInfoRef(ref ProductionTerminalInstance inst)
    {
        return ref inst.commonInfo;
    }

    public ref GridInfo GetGridInfoRef(ref ProductionTerminalInstance inst)
    {
        return ref inst.gridInfo;
    }

    public ref PowerInfo GetPowerInfoRef(ref ProductionTerminalInstance inst)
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

    public void CopyFrom(in ProductionTerminalInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
        _myDef = src._myDef;
        state = src.state;
        energy = src.energy;
        configId = src.configId;
        isActive = src.isActive;
    }
}
