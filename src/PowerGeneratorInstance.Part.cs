/*
 * Simulates generator power for one tick. Crank-driven generators count down their remaining power
 * time, fuel generators load and burn fuel and derive time left from the fuel, and all others run
 * at their full duration. Every tick then refreshes the power output from whether time remains.
 * CopyFrom copies state field by field.
 */
using UnityEngine;

public partial struct PowerGeneratorInstance
{
    /// <summary>
    /// Running means some power time remains, whatever the power source.
    /// </summary>
    public bool isRunning => curPowerDuration > 0f;

    public static void SimUpdate(ref PowerGeneratorInstance inst, float dt)
    {
        if (inst.isCrankDriven)
        {
            // Counts down to 0 and never below it; cranking is what must raise the time again.
            inst.curPowerDuration = Mathf.Max(0f, inst.curPowerDuration - dt);
        }
        else if (inst._myDef.usesFuel)
        {
            // New fuel is loaded only once the current fuel is used up.
            if (inst.fuelLeft <= 0f)
                inst.TryLoadFuel();
            inst.ConsumeFuel(dt);
            float rate = inst._myDef.fuelConsumptionRate;
            // Time left is fuel over rate: 6 fuel at rate 2 gives 3 seconds; a rate of zero or
            // less runs indefinitely.
            inst.curPowerDuration = inst.fuelLeft <= 0f ? 0f : rate > 0f ? inst.fuelLeft / rate : float.PositiveInfinity;
        }
        else
        {
            inst.curPowerDuration = inst.maxPowerDuration;
        }
        inst.RefreshPowerOutput();
    }

    public static void CopyFrom(ref PowerGeneratorInstance me, in PowerGeneratorInstance src)
    {
        // Fields not named here keep me's existing values.
        me.gridInfo = src.gridInfo;
        me.powerInfo = src.powerInfo;
        me.commonInfo = src.commonInfo;
        me._myDef = src._myDef;
        me.currentFuelInfo = src.currentFuelInfo;
        me.hasFuel = src.hasFuel;
        me.isCrankDriven = src.isCrankDriven;
        me.fuelLeft = src.fuelLeft;
        me.maxPowerDuration = src.maxPowerDuration;
        me.curPowerDuration = src.curPowerDuration;
        me.axleConnector = src.axleConnector;
        me.powerRatio = src.powerRatio;
    }

    public void TryLoadFuel()
    {
        Inventory fuel = GetFuelInventory();
        foreach (ResourceStack stack in fuel.resources)
        {
            if (stack.isEmpty)
                continue;
            ResourceInfo info = ResourceInfo.GetInfo(stack.resourceId);
            // Non-fuel stacks and failed removals are skipped; one unit comes from the first fuel
            // stack that works.
            if (!info.isFuel || !fuel.TryRemoveResourceOrQuantity(stack.resourceId, 1, out _))
                continue;
            currentFuelInfo = info;
            // Added to what remains rather than replacing it.
            fuelLeft += info.fuelWeight;
            hasFuel = true;
            return;
        }
    }

    public void RefreshPowerOutput()
    {
        powerRatio = isRunning ? 1f : 0f;
        powerInfo.hasValidPower = isRunning;
        // Demand is passed through only when running: torqueDemand 50 gives 50, and a stopped
        // generator gives 0.
        powerInfo.kinePowerDelta = powerRatio * powerInfo.torqueDemand;
        // Stopped crank generators report Standby; every other stopped generator reports
        // WaitingForFuel.
        powerInfo.machineInstanceStat = isRunning ? MachineInstanceStatus.Nominal : isCrankDriven ? MachineInstanceStatus.Standby : MachineInstanceStatus.WaitingForFuel;
    }

    public Vector3 GetVisTransform()
    {
        // Shifts the visual along z by the axle's length, or by zero without a connector.
        return new Vector3(0f, 0f, axleConnector == null ? 0f : axleConnector.axlePortResource.length);
    }

    public Vector3 TransientGridTransformTranslation()
    {
        // Aligned generators use the alignment's world origin; others use the grid coordinate.
        return gridInfo.isAligned ? gridInfo.TransientAlignmentData.worldSpaceOrigin : (Vector3)gridInfo.originGridCoord;
    }
}
