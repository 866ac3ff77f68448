/*
 * Holds one power generator's runtime state: its fuel type and remaining amount, crank flag, max
 * and current power duration, axle connector and power ratio. ConsumeFuel draws fuel at the
 * definition's rate, and when the current amount runs out RefreshHasFuel rechecks the fuel
 * inventory at index 0. A successful AddResources also triggers that recheck if the generator had
 * no fuel. ValidateAddResources accepts only fuel resources. Other members forward to shared
 * static helpers, passing this struct by ref.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using static UnityEngine.EventSystems.EventTrigger;

[Serializable]
public partial struct PowerGeneratorInstance : IMachineInstance<PowerGeneratorInstance, PowerGeneratorDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;

    public PowerGeneratorDefinition _myDef;

    /// <summary>
    /// Set to ResourceInfo.nullInfo by RefreshHasFuel once the inventory holds no fuel.
    /// </summary>
    public ResourceInfo currentFuelInfo;
    public bool hasFuel;

    public bool isCrankDriven;
    /// <summary>
    /// Fuel left in the unit being burned, reduced by ConsumeFuel and never taken below 0 there.
    /// </summary>
    public float fuelLeft;
    /// <summary>
    /// Finite for crank generators, infinite otherwise, as set by the definition's InitInstance.
    /// </summary>
    public float maxPowerDuration;
    public float curPowerDuration; // When generator is interacted with

    public AxleConnector axleConnector;

    public float powerRatio;

    public PowerGeneratorDefinition myDef
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => _myDef;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _myDef = value;
    }

    [NonSerialized] FunctionContainerForMachineInstance<PowerGeneratorInstance> _funcStruct;
    public FunctionContainerForMachineInstance<PowerGeneratorInstance> funcStruct => _funcStruct;

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref PowerGeneratorInstance inst) => ref inst.commonInfo;

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref GridInfo GetGridInfoRef(ref PowerGeneratorInstance inst) => ref inst.gridInfo;

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref PowerInfo GetPowerInfoRef(ref PowerGeneratorInstance inst) => ref inst.powerInfo;

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public GridInfo GetMyGridInfo() => gridInfo;

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) => gridInfo = newGridInfo;

    public int numInventories
    {
        // Two inventories; the fuel inventory is index 0.
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => 2;
    }

    public float curEfficiency
    {
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get
        {
            // Fixed at 1 whatever the grid or fuel state.
            return 1;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetGameObjReference(GameObject obj)
    {
        FuncMachineInstance.SetGameObjReference(ref this, ref _funcStruct, obj);
    }

    // Helper Funcs
    public bool isWaterWheelDriven => _myDef.name.Contains("water_wheel");

    /// <summary>
    /// The step term is floored at 5, so any step count up to 4 gives the same duration.
    /// </summary>
    public float manualCrankPowerDurationForPlayer => 60f / (Mathf.Max(5, SharedDataRuleset.GlobalPerFrameData.stepsMultiThreaded + 1) / PlayerHandler.instance.cranksPerMinuteAdjusted);

    [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(in PowerGeneratorInstance src) => PowerGeneratorInstance.CopyFrom(ref this, src);

    [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref Inventory GetFuelInventory()
    {
        // Returns a ref so callers change the stored fuel inventory.
        return ref commonInfo.resourceInventories[0];
    }

    [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SimUpdate(float dt)
    {
        PowerGeneratorInstance.SimUpdate(ref this, dt);
    }

    [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public float ConsumeFuel(float deltaTime)
    {
        // Without fuel nothing is consumed and fuelLeft stays as it is.
        if (!hasFuel)
            return 0;

        // Example: rate 0.5 and delta 2 give 1. With 3 left, 2 remain and 1 is returned.
        float consumeAmount = ((PowerGeneratorDefinition)_myDef).fuelConsumptionRate * deltaTime;

        // Strictly greater: an exact match takes the exhaust path below and triggers a refresh.
        if (fuelLeft > consumeAmount)
        {
            fuelLeft -= consumeAmount;
            return consumeAmount;
        }

        // Only what remains is returned. Example: 0.4 left against a demand of 1 returns 0.4 and
        // sets fuelLeft to 0.
        consumeAmount = fuelLeft;
        fuelLeft = 0;
        RefreshHasFuel();

        return consumeAmount;
    }

    [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void RefreshHasFuel()
    {
        // Re-derives hasFuel from the fuel inventory, clearing the fuel type when none is present.
        hasFuel = funcStruct.inventory.HasResource(GetFuelInventory());

        if (!hasFuel)
            currentFuelInfo = ResourceInfo.nullInfo;
    }

    public static bool AddResources(ref PowerGeneratorInstance me, int resId, out int remainder, int count = 1)
    {
        bool result = FuncMachineInstance.AddResources(ref me, resId, out remainder, count);

        // The recheck runs only after a successful add to a generator that had no fuel, so a
        // running generator keeps its current fuel type.
        if (result && !me.hasFuel)
            me.RefreshHasFuel();

        return result;
    }

    public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        // slotNum is set first so the out parameter is assigned even when the fuel check
        // short-circuits.
        slotNum = 0;
        return ResourceInfo.GetInfo(resId).isFuel && GenericMachineResourceFunctions.ValidateAddResourceSimple(this, resId, inventoryIndex, out slotNum, validationType);
    }

    [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool AddResources(int resId, out int remainder, int count)
    {
        return AddResources(ref this, resId, out remainder, count);
    }
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    void IMachineInstance<PowerGeneratorInstance>.CopyFrom(in PowerGeneratorInstance src) => PowerGeneratorInstance.CopyFrom(ref this, src);
}
