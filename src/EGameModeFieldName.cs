/*
 * Names game-mode fields per machine kind, with explicit values 1–30 and Empty as 0. InspectorName
 * labels are slash paths, so Unity's enum dropdown groups entries into submenus such as Drills,
 * Smelter and Assembler, while code refers to the member names.
 */
using NaughtyAttributes;
using UnityEngine;

public enum EGameModeFieldName : int
{
    /// <summary>
    /// Empty is 0, the value an unassigned field of this type holds.
    /// </summary>
    Empty = 0,

    [InspectorName("Drills/Uses Fuel")] Drill_UsesFuel = 1,
    [InspectorName("Drills/Digs Per Minute")] Drill_DigsPerMinute = 2,
    [InspectorName("Drills/Ore Per Dig")] Drill_OrePerDig = 3,
    [InspectorName("Drills/Power Consumption")] Drill_PowerConsumption = 4,
    [InspectorName("Drills/Explosion Cooldown")] Drill_ExplosionCooldown = 5,

    [InspectorName("Smelter/Speed Multiplier")] Smelter_SpeedMultiplier = 6,
    [InspectorName("Smelter/Uses Fuel")] Smelter_UsesFuel = 7,

    /// <summary>
    /// Named BlastSmelter but labeled Smelter/Explosion Cooldown, so it appears in the Smelter
    /// submenu beside smelter entries 7 and 9.
    /// </summary>
    [InspectorName("Smelter/Explosion Cooldown")] BlastSmelter_ExplosionCooldown = 8,
    [InspectorName("Smelter/Power Consumption")] Smelter_PowerConsumption = 9,

    /// <summary>
    /// Shown as Yield per Batch in the dropdown, while the member is Assembler_OutputEfficiency.
    /// </summary>
    [InspectorName("Assembler/Yield per Batch")] Assembler_OutputEfficiency = 10,
    [InspectorName("Assembler/Speed Multiplier")] Assembler_SpeedMultiplier = 11,
    [InspectorName("Assembler/Power Consumption")] Assembler_PowerConsumption = 12,

    [InspectorName("Planter/Speed Multiplier")] Planter_SpeedMultiplier = 13,

    [InspectorName("Planter/Power Consumption")] Planter_PowerConsumption = 14,

    [InspectorName("Thresher/Speed Multiplier")] Thresher_SpeedMultiplier = 15,

    [InspectorName("Thresher/Power Consumption")] Thresher_PowerConsumption = 16,

    [InspectorName("Crank Generator/Duration")] CrankGenerator_Duration = 17,
    /// <summary>
    /// The member name says TorqueDemand and the label says Torque Consumption; both name value 18.
    /// </summary>
    [InspectorName("Crank Generator/Torque Consumption")] CrankGenerator_TorqueDemand = 18,
    [InspectorName("Crank Generator/Power Generation")] CrankGenerator_PowerGeneration = 19,

    [InspectorName("Accumulator/Energy Capacity")] Accumulator_EnergyCapacity = 20,

    [InspectorName("Water Wheel/Torque Production")] WaterWheel_TorqueProduction = 21,

    [InspectorName("Core Composer/Power Consumption")] CoreComposer_PowerConsumption = 22,

    /// <summary>
    /// TransitDepot members appear under the Monorail Depot submenu.
    /// </summary>
    [InspectorName("Monorail Depot/Energy Spike Cost")] TransitDepot_EnergySpikeCost = 23,
    [InspectorName("Monorail Depot/Power Consumption")] TransitDepot_PowerConsumption = 24,

    [InspectorName("Conveyor/Belt Speed")] Conveyor_BeltSpeed = 25,
    [InspectorName("Conveyor/Power Consumption")] Conveyor_PowerConsumption = 26,

    [InspectorName("Inserter/Cycles Per Minute")] Inserter_CyclesPerMinute = 27,
    /// <summary>
    /// Inserter_IsStack is shown as Uses Stacks.
    /// </summary>
    [InspectorName("Inserter/Uses Stacks")] Inserter_IsStack = 28,
    [InspectorName("Inserter/Power Consumption")] Inserter_PowerConsumption = 29,

    [InspectorName("Container/Inventory Size")] Container_InventorySize = 30
}
