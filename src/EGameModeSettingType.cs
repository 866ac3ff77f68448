/*
 * Identifies game-mode settings by explicit integer values from 1 to 99, with None as 0.
 * InspectorName labels are slash paths, so Unity's enum dropdown nests each entry under General,
 * Machines, World or Player submenus, regardless of the #region blocks. Numbering follows
 * declaration order, not menu grouping: value 15 carries a Machines/Inserters label between
 * General and World entries, and 96–99 return to General. Because every value is explicit, moving
 * a declaration does not change its number.
 */
using NaughtyAttributes;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public enum EGameModeSettingType : int
{
    /// <summary>
    /// None is 0, so an unassigned field of this type reads as None.
    /// </summary>
    None = 0,

    #region GENERAL
    /// <summary>
    /// General switches 1–6 sit directly under the General submenu, unlike the Costs and Power
    /// multipliers that follow.
    /// </summary>
    [InspectorName("General/No Scan Requirements")] General_NoScanRequirements = 1,
    [InspectorName("General/All Doors Unlocked")] General_AllDoorsUnlocked = 2,
    [InspectorName("General/Base Building - Free Crafting")] General_BBFreeCrafting = 3,
    [InspectorName("General/Base Building - No Recipes Needed")] General_BBNoRecipe = 4,
    [InspectorName("General/Cat Sounds")] General_CatSounds = 5,
    [InspectorName("General/Permabuild")] General_Permabuild = 6,

    /// <summary>
    /// A third path segment nests these under General/Costs; value 96, declared far below, uses the
    /// same path and lands in this submenu too.
    /// </summary>
    [InspectorName("General/Costs/PT Repair Cost Multiplier")] General_PTRepairCostMultiplier = 7,
    [InspectorName("General/Costs/Core Cost Multiplier")] General_CoreCostMultiplier = 8,
    [InspectorName("General/Costs/Core Energy Cost Multiplier")] General_CoreEnergyCostMultiplier = 9,
    [InspectorName("General/Costs/Crafting Cost Multiplier")] General_CraftingCostMultiplier = 10,
    [InspectorName("General/Costs/Smelter Recipe Cost Multiplier")] General_SmelterRecipeCostMultiplier = 11,

    /// <summary>
    /// Power multipliers 12–14 share the General/Power submenu.
    /// </summary>
    [InspectorName("General/Power/Fuel Consumption Multiplier")] General_FuelConsumptionMultiplier = 12,
    [InspectorName("General/Power/Power Consumption Multiplier")] General_PowerConsumptionMultiplier = 13,
    [InspectorName("General/Power/Power Generation Multiplier")] General_PowerGenerationMultiplier = 14,
    #endregion

    /// <summary>
    /// Declared outside any region but labeled Machines/Inserters, so the dropdown shows it beside
    /// inserter entries 78–95 even though its value is 15.
    /// </summary>
    [InspectorName("Machines/Inserters/Base Stack Size")] Machines_InsertersBaseStackSize = 15,

    #region WORLD
    /// <summary>
    /// World settings take values 16–19 in one contiguous run.
    /// </summary>
    [InspectorName("World/Infinite Ore")] World_InfiniteOre = 16,
    [InspectorName("World/Ore Per Voxel")] World_OrePerVoxel = 17,
    [InspectorName("World/Dark Mode")] World_DarkMode = 18,
    [InspectorName("World/Map Selection")] World_Map = 19,
    #endregion

    #region PLAYER
    /// <summary>
    /// Player settings take values 20–29; the last three nest one level deeper under Player/MOLE.
    /// </summary>
    [InspectorName("Player/Base Speed Multiplier")] Player_BaseSpeedMultiplier = 20,
    [InspectorName("Player/Encumbrance")] Player_Encumbrance = 21,
    [InspectorName("Player/Low Gravity Mode")] Player_LowGravityMode = 22,
    [InspectorName("Player/Big Head Mode")] Player_BigHeadMode = 23,
    [InspectorName("Player/Ragdoll Mode")] Player_RagdollMode = 24,
    [InspectorName("Player/Hoverpack Always Available")] Player_HoverpackAlwaysAvailable = 25,
    [InspectorName("Player/Railrunner Always Available")] Player_RailrunnerAlwaysAvailable = 26,

    /// <summary>
    /// Member names use Player_Mole, while the label path, not the member name, decides where the
    /// entry appears in the menu.
    /// </summary>
    [InspectorName("Player/MOLE/Speed Multiplier")] Player_MoleSpeedMultiplier = 27,
    [InspectorName("Player/MOLE/Heat Cost Per Voxel")] Player_MoleHeatCostPerVoxel = 28,
    [InspectorName("Player/MOLE/Bits Always Available")] Player_MoleBitsAlwaysAvailable = 29,
    #endregion

    #region DRILLS
    /// <summary>
    /// Each drill tier has four settings in the same order: ore per dig, digs per minute, unlimited
    /// fuel, power consumption. Mk2 values equal Mk1 plus 4, e.g. Machines_Drill1OrePerDig 30 maps
    /// to Machines_Drill2OrePerDig 34.
    /// </summary>
    [InspectorName("Machines/Drills/Mk1 Ore Per Dig")] Machines_Drill1OrePerDig = 30,
    [InspectorName("Machines/Drills/Mk1 Digs Per Minute")] Machines_Drill1DigsPerMinute = 31,
    [InspectorName("Machines/Drills/Mk1 Unlimited Fuel")] Machines_Drill1UnlimitedFuel = 32,
    [InspectorName("Machines/Drills/Mk1 Power Consumption")] Machines_Drill1PowerConsumption = 33,

    [InspectorName("Machines/Drills/Mk2 Ore Per Dig")] Machines_Drill2OrePerDig = 34,
    [InspectorName("Machines/Drills/Mk2 Digs Per Minute")] Machines_Drill2DigsPerMinute = 35,
    [InspectorName("Machines/Drills/Mk2 Unlimited Fuel")] Machines_Drill2UnlimitedFuel = 36,
    [InspectorName("Machines/Drills/Mk2 Power Consumption")] Machines_Drill2PowerConsumption = 37,

    /// <summary>
    /// A single blast drill setting ends the drill block at 38.
    /// </summary>
    [InspectorName("Machines/Drills/Blast Drill - Cooldown Time")] Machines_BlastDrillCooldownTime = 38,
    #endregion

    #region SMELTERS
    /// <summary>
    /// Smelter tiers hold three settings each, so Mk2 is Mk1 plus 3: speed 39 pairs with 42, and
    /// power 41 with 44.
    /// </summary>
    [InspectorName("Machines/Smelters/Mk1 Speed Multiplier")] Machines_Smelter1SpeedMultiplier = 39,
    [InspectorName("Machines/Smelters/Mk1 Unlimited Fuel")] Machines_Smelter1UnlimitedFuel = 40,
    [InspectorName("Machines/Smelters/Mk1 Power Consumption")] Machines_Smelter1PowerConsumption = 41,

    [InspectorName("Machines/Smelters/Mk2 Speed Multiplier")] Machines_Smelter2SpeedMultiplier = 42,
    [InspectorName("Machines/Smelters/Mk2 Unlimited Fuel")] Machines_Smelter2UnlimitedFuel = 43,
    [InspectorName("Machines/Smelters/Mk2 Power Consumption")] Machines_Smelter2PowerConsumption = 44,

    /// <summary>
    /// Blast smelter cooldown closes the smelter block at 45.
    /// </summary>
    [InspectorName("Machines/Smelters/Blast Smelter - Cooldown Time")] Machines_BlastSmelterCooldownTime = 45,
    #endregion

    #region ASSEMBLERS
    /// <summary>
    /// Assembler tiers also step by 3: Mk1 speed 46, items per batch 47, power 48; Mk2 runs 49–51
    /// in the same order.
    /// </summary>
    [InspectorName("Machines/Assemblers/Mk1 - Speed Multiplier")] Machines_Assembler1SpeedMultiplier = 46,
    [InspectorName("Machines/Assemblers/Mk1 - Items Per Batch")] Machines_Assembler1ItemsPerBatch = 47,
    [InspectorName("Machines/Assemblers/Mk1 - Power Consumption")] Machines_Assembler1PowerConsumption = 48,

    [InspectorName("Machines/Assemblers/Mk2 - Speed Multiplier")] Machines_Assembler2SpeedMultiplier = 49,
    [InspectorName("Machines/Assemblers/Mk2 - Items Per Batch")] Machines_Assembler2ItemsPerBatch = 50,
    [InspectorName("Machines/Assemblers/Mk2 - Power Consumption")] Machines_Assembler2PowerConsumption = 51,
    #endregion

    #region PLANTERS
    /// <summary>
    /// A single planter tier; its power setting is labeled per plant, unlike the flat power
    /// consumption labels of other machines.
    /// </summary>
    [InspectorName("Machines/Planter/Speed Multiplier")] Machines_PlanterSpeedMultiplier = 52,
    [InspectorName("Machines/Planter/Power Consumption Per Plant")] Machines_PlanterPowerConsumptionPerPlant = 53,
    #endregion

    #region THRESHERS
    /// <summary>
    /// Thresher tiers hold two settings, so Mk2 is Mk1 plus 2: speed 54 to 56, power 55 to 57.
    /// </summary>
    [InspectorName("Machines/Threshers/Mk1 - Speed Multiplier")] Machines_Thresher1SpeedMultiplier = 54,
    [InspectorName("Machines/Threshers/Mk1 - Power Consumption")] Machines_Thresher1PowerConsumption = 55,
    [InspectorName("Machines/Threshers/Mk2 - Speed Multiplier")] Machines_Thresher2SpeedMultiplier = 56,
    [InspectorName("Machines/Threshers/Mk2 - Power Consumption")] Machines_Thresher2PowerConsumption = 57,
    #endregion

    #region CRANK GENERATORS
    /// <summary>
    /// Crank generator tiers step by 3: duration, torque consumption and power generation are 58–60
    /// for Mk1 and 61–63 for Mk2.
    /// </summary>
    [InspectorName("Machines/Crank Generators/Mk1 - Crank Duration")] Machines_Crank1CrankDuration = 58,
    [InspectorName("Machines/Crank Generators/Mk1 - Torque Consumption")] Machines_Crank1TorqueConsumption = 59,
    [InspectorName("Machines/Crank Generators/Mk1 - Power Generation")] Machines_Crank1PowerGeneration = 60,
    [InspectorName("Machines/Crank Generators/Mk2 - Crank Duration")] Machines_Crank2CrankDuration = 61,
    [InspectorName("Machines/Crank Generators/Mk2 - Torque Consumption")] Machines_Crank2TorqueConsumption = 62,
    [InspectorName("Machines/Crank Generators/Mk2 - Power Generation")] Machines_Crank2PowerGeneration = 63,
    #endregion

    #region ACCUMULATORS
    /// <summary>
    /// Accumulator and water wheel settings are single-entry groups, 64 and 65.
    /// </summary>
    [InspectorName("Machines/Accumulators/Energy Capacity")] Machines_AccumulatorEnergyCapacity = 64,
    #endregion

    #region WATER WHEELS
    [InspectorName("Machines/Water Wheels/Torque Generated")] Machines_WaterWheelTorqueGenerated = 65,
    #endregion

    #region RESEARCH CORES
    /// <summary>
    /// Research cores have two settings; the label Cluster Effect Multiplier differs from the
    /// member name ResearchCoresClusterEfficiency, and the dropdown shows the label.
    /// </summary>
    [InspectorName("Machines/Research Cores/Core Points")] Machines_ResearchCoresPoints = 66,
    [InspectorName("Machines/Research Cores/Cluster Effect Multiplier")] Machines_ResearchCoresClusterEfficiency = 67,
    #endregion

    #region CORE COMPOSERS
    [InspectorName("Machines/Core Composers/Power Consumption")] Machines_CoreComposerPowerConsumption = 68,
    #endregion

    #region TRANSIT DEPOTS
    /// <summary>
    /// Declared in the TRANSIT DEPOTS region but labeled Machines/Monorail, so the dropdown lists
    /// these under Monorail.
    /// </summary>
    [InspectorName("Machines/Monorail/Energy Spike Cost")] Machines_MonorailEnergySpikeCost = 69,
    [InspectorName("Machines/Monorail/Power Consumption")] Machines_MonorailPowerConsumption = 70,
    #endregion

    /// <summary>
    /// Sits outside any region with a Machines/Storage label; the member name and label differ, and
    /// code must use the member name as written.
    /// </summary>
    [InspectorName("Machines/Storage/Storage Unit")] Machines_StorageUnityMaxCapacity = 71,

    #region BELTS
    /// <summary>
    /// Belt tiers step by 2, throughput then power: Mk1 is 72–73, Mk2 is 74–75 and Mk3 is 76–77.
    /// </summary>
    [InspectorName("Machines/Belts/Mk1 - Item Throughput Per Minute")] Machines_Belts1ItemThroughputPerMinute = 72,
    [InspectorName("Machines/Belts/Mk1 - Power Consumption")] Machines_Belts1PowerConsumption = 73,
    [InspectorName("Machines/Belts/Mk2 - Item Throughput Per Minute")] Machines_Belts2ItemThroughputPerMinute = 74,
    [InspectorName("Machines/Belts/Mk2 - Power Consumption")] Machines_Belts2PowerConsumption = 75,
    [InspectorName("Machines/Belts/Mk3 - Item Throughput Per Minute")] Machines_Belts3ItemThroughputPerMinute = 76,
    [InspectorName("Machines/Belts/Mk3 - Power Consumption")] Machines_Belts3PowerConsumption = 77,
    #endregion

    #region INSERTERS
    /// <summary>
    /// Six inserter variants follow, each with cycles per minute, use stacks and power consumption
    /// in that order, stepping by 3: 78, 81, 84, 87, 90 and 93 start each variant.
    /// </summary>
    [InspectorName("Machines/Inserters/Inserter - Cycles per Minute")] Machines_InserterCyclesPerMinute = 78,
    [InspectorName("Machines/Inserters/Inserter - Use Stacks")] Machines_InserterUseStacks = 79,
    [InspectorName("Machines/Inserters/Inserter - Power Consumption")] Machines_InserterPowerConsumption = 80,

    [InspectorName("Machines/Inserters/Long Inserter - Cycles per Minute")] Machines_LongInserterCyclesPerMinute = 81,
    [InspectorName("Machines/Inserters/Long Inserter - Use Stacks")] Machines_LongInserterUseStacks = 82,
    [InspectorName("Machines/Inserters/Long Inserter - Power Consumption")] Machines_LongInserterPowerConsumption = 83,

    [InspectorName("Machines/Inserters/Fast Inserter - Cycles per Minute")] Machines_FastInserterCyclesPerMinute = 84,
    [InspectorName("Machines/Inserters/Fast Inserter - Use Stacks")] Machines_FastInserterUseStacks = 85,
    [InspectorName("Machines/Inserters/Fast Inserter - Power Consumption")] Machines_FastInserterPowerConsumption = 86,

    [InspectorName("Machines/Inserters/Stack Inserter - Cycles per Minute")] Machines_StackInserterCyclesPerMinute = 87,
    /// <summary>
    /// Obsolete with error set to true, so naming this member anywhere in code is a compile error,
    /// while value 88 stays defined; its label path starts with an OBSOLTE segment instead of
    /// Machines.
    /// </summary>
    [InspectorName("OBSOLTE/Machines/Inserters/Stack Inserter - Use Stacks"), Obsolete("Not used anymore", true)] Machines_StackInserterUseStacks = 88,
    [InspectorName("Machines/Inserters/Stack Inserter - Power Consumption")] Machines_StackInserterPowerConsumption = 89,

    [InspectorName("Machines/Inserters/Filter Inserter - Cycles per Minute")] Machines_FilterInserterCyclesPerMinute = 90,
    [InspectorName("Machines/Inserters/Filter Inserter - Use Stacks")] Machines_FilterInserterUseStacks = 91,
    [InspectorName("Machines/Inserters/Filter Inserter - Power Consumption")] Machines_FilterInserterPowerConsumption = 92,

    [InspectorName("Machines/Inserters/Stack Filter Inserter - Cycles per Minute")] Machines_StackFilterInserterCyclesPerMinute = 93,
    /// <summary>
    /// Same treatment as 88: referencing this member fails compilation, leaving the stack filter
    /// variant with only its cycles and power entries, 93 and 95.
    /// </summary>
    [InspectorName("OBSOLTE/Machines/Inserters/Stack Filter Inserter - Use Stacks"), Obsolete("Not used anymore", true)] Machines_StackFilterInserterUseStacks = 94,
    [InspectorName("Machines/Inserters/Stack Filter Inserter - Power Consumption")] Machines_StackFilterInserterPowerConsumption = 95,
    #endregion

    #region BACK TO GENERAL, BUT C#13
    /// <summary>
    /// Values 96–99 come after all machine entries but use General labels, so the dropdown groups
    /// them with 1–14; 96 joins the General/Costs submenu.
    /// </summary>
    [InspectorName("General/Costs/PT Repair Energy Cost Multiplier")] General_PTRepairEnergyCostMultiplier = 96,
    [InspectorName("General/No Quests")] General_NoQuests = 97,
    /// <summary>
    /// These labels mirror Base Building entries 3 and 4 with an All Resources prefix, but they are
    /// separate values, 98 and 99.
    /// </summary>
    [InspectorName("General/All Resources - Free Crafting")] General_AllResourcesFreeCrafting = 98,
    [InspectorName("General/All Resources - No Recipes Needed")] General_AllResourcesNoRecipe = 99,
    #endregion

}
