/*
 * Runs a machine that turns plants into recipe output. The definition copies its
 * craftingEfficiency into runtimeSettings, and each instance takes a copy when its myDef is set.
 * The definition also wires the instance's methods into its delegates and saves or restores fuel,
 * recipe and progress. On each tick SimUpdate clears the power draw, works out hasFuel from the
 * input inventory, and then runs UpdateCrafting. When idle, UpdateCrafting starts a recipe picked
 * from the plant in the input slot. While crafting, it burns fuel through ConsumeFuel and turns
 * the amount burnt into whole output items. The inventories are indexed 0 output, 1 input and 2
 * fuel.
 */
using System;
using Mirror;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Unity.Mathematics;

/// <summary>
/// Settings shared by every thresher. Instances never read craftingEfficiency directly: they read
/// the copy in runtimeSettings, and only when myDef is assigned.
/// </summary>
public class ThresherDefinition : MachineDefinition<ThresherInstance, ThresherDefinition>
{
    //Efficiency of converting plants to resources
    public float craftingEfficiency;
    public bool usesFuel;
    public float fuelConsumptionRate;
    
    /// <summary>
    /// Payload stored in BuildableSaveData.extraData. LoadStateData casts it back to this exact
    /// type.
    /// </summary>
    [Serializable]
    public class ExtraThresherSaveData
    {
        /// <summary>
        /// UniqueId of the current fuel resource, turned back into a ResourceInfo with
        /// ResourceInfo.GetInfo on load.
        /// </summary>
        public int fuelType;
        public float fuelLeft;
        public int curPlant;
        /// <summary>
        /// Holds the recipeId of the current recipe, or -1 when the instance had none.
        /// </summary>
        public int curSchematic;
        public float curPlantProgress;
        public bool isCrafting;
    }
    
    /// <summary>
    /// Runtime copy of the tunable values, filled by InitOverrideSettings.
    /// </summary>
    public struct ThresherOverrideSettings
    {
        public float craftingEfficiency;
    }
    
    //Replicate this settings structure for all instances
    [NonSerialized]
    public ThresherOverrideSettings runtimeSettings;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ShouldTieIdleAudioWithIsOnState() { return true; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FunctionContainerForMachineInstance<ThresherInstance> CreateResourceContainerImplementation()
    {
        return new FunctionContainerForMachineInstance<ThresherInstance>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType() { return _MachineTypeEnum; }

    /// <summary>
    /// Must run before instances get their myDef assigned, because the myDef setter copies
    /// runtimeSettings.craftingEfficiency at that moment. runtimeSettings is not serialized, so it
    /// reads 0 until this has run.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitOverrideSettings()
    {
        runtimeSettings.craftingEfficiency = craftingEfficiency;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref ThresherInstance newInstance)
    {
        base.InitInstance(ref newInstance);
        // ConsumeFuel reads the null entry, not null, as no fuel chosen yet.
        newInstance.currentFuelInfo = ResourceInfo.nullInfo;
    }

    /// <summary>
    /// Exposes the instance logic through the definition's delegates. The lambdas take the instance
    /// by ref, so changes made by SimUpdate land in the stored struct and not in a copy.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CacheUpdateDelegates()
    {
        ValidateAddResourcesFunc = ThresherInstance.ValidateAddResources;

        GetAllResourcesOnDeconstructFunc = ThresherInstance.GetAllResourcesOnDeconstruct;
        
        // Returns the output inventory by ref, so callers edit the stored inventory in place.
        GetOutputInventoryFunc = (ref ThresherInstance inst) => ref inst.GetOutputInventory();

        SimUpdateFunc = (ref ThresherInstance inst, float dt) => inst.SimUpdate(dt);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static unsafe void UpdateStreamedVisuals(ref ThresherInstance inst, Span<Matrix4x4> dynamicLocalMatrices, ref StreamedMachineData<ThresherInstance, ThresherDefinition> streamedData, float dt)
    {
        
    }
    
    
    /// <summary>
    /// Replaces extraData with a new snapshot. hasFuel, usesFuel and lastSchematic are not saved.
    /// hasFuel is worked out again on the next SimUpdate through RefreshHasFuel.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SaveStateData(ref ThresherInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        saveData.extraData = new ExtraThresherSaveData
        {
            fuelType = inst.currentFuelInfo.UniqueId,
            fuelLeft = inst.fuelLeft,
            curSchematic = inst.curSchematic == null ? -1 : inst.curSchematic.recipeId,
            curPlantProgress = inst.progress,
            isCrafting = inst.isCrafting
        };
    }
    
    /// <summary>
    /// Undoes SaveStateData field by field. The cast throws InvalidCastException if extraData holds
    /// any other type. A saved -1 recipe id is passed to GetRecipe unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LoadStateData(ref ThresherInstance inst, in SaveState.BuildableSaveData saveData)
    {
        ExtraThresherSaveData extraData = (ExtraThresherSaveData)saveData.extraData;
        inst.currentFuelInfo = ResourceInfo.GetInfo(extraData.fuelType);
        inst.fuelLeft = extraData.fuelLeft;
        inst.curSchematic = GameData.instance.GetRecipe(extraData.curSchematic);
        inst.progress = extraData.curPlantProgress;
        inst.isCrafting = extraData.isCrafting;
    }
}

/// <summary>
/// Per-machine state held by value. Its methods change the fields of whichever copy they run on, so
/// they only affect the stored machine when called through a ref, as the delegates do.
/// </summary>
[Serializable]
public struct ThresherInstance : IMachineInstance<ThresherInstance, ThresherDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public ThresherDefinition _myDef;
    
    /// <summary>
    /// Fuel left in the plant currently being burnt. ConsumeFuel drains it and refills it from the
    /// fuel inventory when it reaches 0.
    /// </summary>
    public float fuelLeft;
    /// <summary>
    /// Set by RefreshHasFuel and HasPlantsToThresh when input slot 0 holds a plant-type resource.
    /// It tracks the input inventory, not the fuel inventory.
    /// </summary>
    public bool hasFuel;
    public float energyConsumption;
    public ResourceInfo currentFuelInfo;

    /// <summary>
    /// Recipe being threshed. Both UpdateCrafting and ConsumeFuel treat the default value as "no
    /// recipe" and test for it with Equals.
    /// </summary>
    public SchematicsRecipeData curSchematic;
    public SchematicsRecipeData lastSchematic;
    /// <summary>
    /// Fractional output carried from one tick to the next. UpdateCrafting moves the whole part
    /// into the output inventory.
    /// </summary>
    public float progress;
    public float craftingEfficiency;
    public bool isCrafting;
    /// <summary>
    /// Set to true the first time UpdateCrafting sees hasFuel. Nothing in this struct ever sets it
    /// back to false.
    /// </summary>
    public bool usesFuel;
    public static float thresherSpeedMultiplier = 2f;

    #region Required Definition Code

    public ThresherDefinition myDef
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _myDef;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _myDef = value;
            // Gives each instance its own copy of the efficiency. A later change to
            // runtimeSettings reaches an instance only when its myDef is set again.
            craftingEfficiency = value.runtimeSettings.craftingEfficiency;
        }
    }
    
    public FunctionContainerForMachineInstance<ThresherInstance> funcStruct
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => myDef.funcContainer;
    }
    #endregion

    #region Common Machine Info/Function Code

    /// <summary>
    /// Returns a ref into the instance passed in, not into this, so callers write straight into the
    /// stored machine.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref ThresherInstance inst)
    {
        return ref inst.commonInfo;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref ThresherInstance inst)
    {
        return ref inst.gridInfo;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref ThresherInstance inst)
    {
        return ref inst.powerInfo;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo() { return gridInfo; }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) { gridInfo = newGridInfo; }
    
    public int numInventories
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => commonInfo.resourceInventories.Length;
    }

    public float curEfficiency
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => craftingEfficiency;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj) { commonInfo.myGameObject = obj; }
    
    #endregion Common Machine Info/Function Code

    #region Crafting Info/Function Code

    public bool isOn
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => commonInfo.isOn;
    }

    /// <summary>
    /// Copies every field except _myDef, so the target keeps its own definition and its own
    /// craftingEfficiency source.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in ThresherInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
        
        fuelLeft = src.fuelLeft;
        hasFuel = src.hasFuel;
        energyConsumption = src.energyConsumption;
        currentFuelInfo = src.currentFuelInfo;
        
        curSchematic = src.curSchematic;
        lastSchematic = src.lastSchematic;
        progress = src.progress;
        craftingEfficiency = src.craftingEfficiency;
        isCrafting = src.isCrafting;
        usesFuel = src.usesFuel;
    }

    /// <summary>
    /// The commonInfo inventory array must hold at least three entries, or these indexers throw.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetOutputInventory()
    {
        return ref commonInfo.resourceInventories[0];
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetInputInventory()
    {
        return ref commonInfo.resourceInventories[1];
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetFuelInventory()
    {
        return ref commonInfo.resourceInventories[2];
    }

    /// <summary>
    /// Starts every tick with zero power draw. Only a crafting path that actually runs sets the
    /// draw again, after hasFuel has been refreshed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
    {
        powerInfo.kinePowerDelta = 0;
        RefreshHasFuel();
        UpdateCrafting(dt);
        
    }

    /// <summary>
    /// Returns the fuel burnt this tick. It returns 0 when there are no plants, no recipe, or no
    /// fuel type it can resolve. The burn rate is the first fuel stack's amount × 2 × numberToCraft
    /// × craftingEfficiency. For example, amount 3, numberToCraft 2 and efficiency 0.5 give 6 per
    /// second, so a dt of 0.1 burns min(fuelLeft, 0.6).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float ConsumeFuel(float deltaTime)
    {
        if (!hasFuel)
            return 0;
        if (Equals(curSchematic, default(SchematicsRecipeData)))
            return 0;
        // With no fuel type chosen yet, it falls back to the plant resource with index 0. If that
        // lookup fails, nothing burns.
        if (currentFuelInfo == ResourceInfo.nullInfo)
        {
            if (ResourceInfo.TryGetResourceInfo(ResType.Plants, 0, out var fallBack))
            {
                currentFuelInfo = fallBack;
            }else
                return 0;
        }
        float consumptionRate = GetFuelInventory().resources[0].amount * 2 * curSchematic.numberToCraft * craftingEfficiency;
        float baseFuel = GetFuelInventory().resources[0].resourceInfo.fuelWeight;
        // Capping the burn at fuelLeft means the subtraction below can never leave fuelLeft below
        // 0.
        float consumed = Mathf.Min(fuelLeft, consumptionRate * deltaTime);
        fuelLeft -= consumed;

        // When the current unit is used up, it removes one unit of the current fuel. If that
        // fails, it takes a plant from the input. If that also fails and the input has no plants,
        // progress is reset.
        if (fuelLeft <= 0)
        {
            if (!GetFuelInventory().TryRemoveResourceOrQuantity(currentFuelInfo.UniqueId, 1, out _))
            {
                if (!TakePlantsToThresh())
                {
                    RefreshHasFuel();
                    if (!hasFuel)
                        progress = 0;
                }
            }
            // The refill reads the first fuel stack after the removal. An emptied stack gives 0,
            // so the next call burns nothing and returns 0.
            fuelLeft = GetFuelInventory().resources[0].amount * baseFuel;
        }
        
        return consumed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearCrafting()
    {
        progress = 0;
        powerInfo.kinePowerDelta = 0;
    }

    /// <summary>
    /// Resets fuelLeft to 1 and then relies on TakePlantsToThresh, which replaces curSchematic with
    /// the recipe for the plant it takes. If no plant is taken, the recipe is cleared and the
    /// status becomes WaitingForInput. Otherwise the recipe used is also remembered in
    /// lastSchematic.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartCrafting(SchematicsRecipeData schematic)
    {
        // The status is read before TakePlantsToThresh changes it. The write at the end then puts
        // back this value, or WaitingForInput.
        var myCraftingStat = powerInfo.machineInstanceStat;
        fuelLeft = 1.0f;
        curSchematic = schematic;
        if (!TakePlantsToThresh())
            curSchematic = default;
        isCrafting = !Equals(curSchematic, default(SchematicsRecipeData));
        if (!isCrafting)
        {
            progress = 0;
            myCraftingStat = MachineInstanceStatus.WaitingForInput;
        }
        else
            lastSchematic = curSchematic;

        powerInfo.machineInstanceStat = myCraftingStat;
    }

    /// <summary>
    /// Runs one tick of a small state machine. When idle, it tries to start and then returns. When
    /// crafting, it stops if fuel is missing, the machine is off, or the recipe is gone. Otherwise
    /// it burns fuel and turns it into output.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateCrafting(float dt)
    {
        #region Pre Crafting Checks

        if (hasFuel && !usesFuel)
            usesFuel = true;
        var myCraftingStat = powerInfo.machineInstanceStat;
        
        // The status written at the end of this branch comes from the local variable. It is
        // Nominal unless no plants were found, and it replaces whatever StartCrafting set.
        if (!isCrafting)
        {
            myCraftingStat = MachineInstanceStatus.Nominal;
            if (Equals(curSchematic, default(SchematicsRecipeData)))
            {
                if (HasPlantsToThresh())
                {
                    StartCrafting(curSchematic);
                }
                else
                {
                    myCraftingStat = MachineInstanceStatus.WaitingForInput;
                    progress = 0;
                    powerInfo.kinePowerDelta = 0;
                }
            }else 
                StartCrafting(curSchematic);
            
            powerInfo.machineInstanceStat = myCraftingStat;
            return;
        }else if (isCrafting)
        {
            // Sets the WaitingForFuel status and returns, so no fuel burns and no output is made
            // this tick.
            if ((!hasFuel && usesFuel) || !isOn)
            {
                powerInfo.machineInstanceStat = MachineInstanceStatus.WaitingForFuel;
                powerInfo.kinePowerDelta = 0;
                return;
            }

            // If a crafting machine has lost its recipe, only progress and power are reset.
            // isCrafting stays true.
            if (Equals(curSchematic, default(SchematicsRecipeData)))
            {
                ClearCrafting();
                return;
            }
        }

        #endregion
        
        var plantsSpent = ConsumeFuel(dt);
        
        if (plantsSpent == 0)
        {
            myCraftingStat = MachineInstanceStatus.WaitingForFuel;
            powerInfo.machineInstanceStat = myCraftingStat;
        }else if (Time.time > PowerInfo.processingDelay)
        {
            powerInfo.machineInstanceStat = myCraftingStat;
            powerInfo.kinePowerDelta = energyConsumption;
            
            // Worked example: progress 0.4 plus 0.6 × 2.0 gives 1.6. One item is added and 0.6 is
            // carried over. progress is reduced whether or not the add succeeded.
            progress += plantsSpent * craftingEfficiency;
            GetOutputInventory().TryAddResourceOrQuantity(curSchematic.resultId, (int)progress, out _);
            progress -= (int)progress;
        }
        else
        {
            progress = 0;
            myCraftingStat = MachineInstanceStatus.Standby;
            powerInfo.kinePowerDelta = 0;
            
            powerInfo.machineInstanceStat = myCraftingStat;
        }
    }
    
    /// <summary>
    /// Looks up the plant resource for the recipe's plantType. A nonzero plantType returns true. If
    /// fuel slot 0 is also empty, it primes fuelLeft with that plant's fuelWeight and marks the
    /// machine fuelled. A plantType of 0 returns false and changes nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanAddResources(SchematicsRecipeData plantType)
    {
        ResourceInfo.TryGetResourceInfo(ResType.Plants, plantType.plantType, out var fuelResult);
        if (plantType.plantType != 0)
        {
            if (commonInfo.resourceInventories[2].resources[0].Equals(ResourceStack.emptyStack))
            {
                fuelLeft = fuelResult.fuelWeight;
                hasFuel = true;
                powerInfo.machineInstanceStat = MachineInstanceStatus.Nominal;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks whether the input inventory holds plants to thresh
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasPlantsToThresh()
    {
        // Checks only the type in input slot 0, not the amount. Besides answering, it sets
        // hasFuel, the status and the power draw, so merely asking changes the machine's state.
        if (GetInputInventory().resources[0].resourceInfo.type == ResType.Plants)
        {
            hasFuel = true;
            powerInfo.machineInstanceStat = MachineInstanceStatus.Nominal;
            powerInfo.kinePowerDelta = energyConsumption;
            return true;
        }
        powerInfo.kinePowerDelta = 0;
        powerInfo.machineInstanceStat = MachineInstanceStatus.WaitingForInput;
        return false;
    }
    
    /// <summary>
    /// Attempts to Take plants from plant input into Thresher
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TakePlantsToThresh()
    {
        var has = HasPlantsToThresh();
        if (!has)
            return false;
        // The recipe is chosen by indexing the plant's own relevantSchematics with its plantType.
        ResourceStack resource = GetInputInventory().resources[0];
        curSchematic = resource.resourceInfo.relevantSchematics[resource.resourceInfo.plantType];

        // Removes a single unit. Success is judged from the returned stack. The recipe choice
        // above and the fuel priming below both happen even if nothing was removed.
        GetInputInventory().TryRemoveResourceOrQuantity(resource.resourceId, 1, out ResourceStack result);
        CraftingMachine.InitCraftingResources(ref this, in GetOutputInventory());
        CanAddResources(curSchematic);
        
        return !result.isEmpty;
        
    }

    /// <summary>
    /// Uses the same test as HasPlantsToThresh, but reports WaitingForFuel when slot 0 holds no
    /// plants. The power draw is zeroed only in that case.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshHasFuel()
    {
        if (GetInputInventory().resources[0].resourceInfo.type == ResType.Plants)
        {
            hasFuel = true;
            powerInfo.machineInstanceStat = MachineInstanceStatus.Nominal;
        }
        else
        {
            hasFuel = false;
            powerInfo.kinePowerDelta = 0;
            powerInfo.machineInstanceStat = MachineInstanceStatus.WaitingForFuel;
        }
    }
    #endregion Crafting Info/Function Code
    #region Resource Info/Function Code
    /// <summary>
    /// The static forms take the instance by ref so they fit the definition's delegates. The
    /// instance forms forward with ref this.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref ThresherInstance me)
    {
        return GenericMachineResourceFunctions.GetResourcesFromAllInventories(ref me);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> GetAllResourcesOnDeconstruct()
    {
        return GetAllResourcesOnDeconstruct(ref this);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ValidateAddResources(ref ThresherInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        return GenericMachineResourceFunctions.ValidateAddResourceSimple(me, resId, inventoryIndex, out slotNum, validationType);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        return ValidateAddResources(ref this, resId, inventoryIndex, out slotNum, validationType);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool AddResources(ref ThresherInstance me, int resId, out int remainder, int count = 1)
    {
        return GenericMachineResourceFunctions.AddResourcesSimple(ref me, resId, out remainder, count);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, out int remainder, int count)
    {
        return AddResources(ref this, resId, out remainder, count);
    }
    #endregion
}
