/*
 * Holds one planter's runtime state: grid, power and common machine info, its definition, and an
 * array of plant slots. Each slot moves a single plant from empty through growing to harvestable.
 * InitForRecipe starts a slot, UpdateGrowth advances it each tick until progress reaches the total
 * duration, and MakeEmpty resets it. Most interface members forward to static helpers on
 * FuncMachineInstance or to the definition, passing this struct by ref so changes reach the stored
 * instance. The only inventory, index 0, serves as the output inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public partial struct PlanterInstance : IMachineInstance<PlanterInstance, PlanterDefinition>
{
    /// <summary>
    /// A single planting slot that tracks a plant's lifecycle.
    /// </summary>
    public struct PlantSlot
    {
        public int plantId;             // -1 if empty
        public int recipeId;            // Recipe ID used to plant (for output resource lookup)
        public PlantState state;
        public float growthProgress;
        public float totalGrowthDuration;

        /// <summary>
        /// Fraction of growth done, from 0 up to 1 once clamped by UpdateGrowth. A zero or negative
        /// total duration yields 0 instead of dividing by zero. Example: 15 of 60 seconds gives
        /// 0.25.
        /// </summary>
        public float progress
        {
            get
            {
                if (totalGrowthDuration <= 0f)
                    return 0f;
                return growthProgress / totalGrowthDuration;
            }
        }

        /// <summary>
        /// Reset this slot to empty state.
        /// </summary>
        public void MakeEmpty()
        {
            // Both ids go to -1, so GetSeedId on an emptied slot returns -1.
            plantId = -1;
            recipeId = -1;
            state = PlantState.Empty;
            growthProgress = 0f;
            totalGrowthDuration = 0f;
        }

        /// <summary>
        /// Get the seed resource ID for this plant's recipe.
        /// </summary>
        public int GetSeedId()
        {
            // An empty slot has no seed. Otherwise the seed is the first resource id listed on the
            // recipe used to plant.
            if (recipeId < 0)
                return -1;
            return GameData.instance.GetRecipe(recipeId).resIds[0];
        }

        /// <summary>
        /// Initialize this slot to begin growing a plant from the given recipe.
        /// </summary>
        public void InitForRecipe(SchematicsRecipeData recipe)
        {
            // Progress restarts at 0 and the duration comes from the recipe's growthTime. A recipe
            // with growthTime 0 therefore turns harvestable on the next UpdateGrowth call with a
            // non-negative delta.
            recipeId = recipe.recipeId;
            plantId = recipe.planterPlantId;
            state = PlantState.Growing;
            growthProgress = 0f;
            totalGrowthDuration = recipe.growthTime;
        }

        /// <summary>
        /// Advance growth progress and update state accordingly.
        /// Returns true if plant just became harvestable this tick.
        /// </summary>
        public bool UpdateGrowth(float deltaTime)
        {
            // Empty and already harvestable slots are left untouched, so true is returned only
            // once per planting.
            if (state != PlantState.Growing)
                return false;

            growthProgress += deltaTime;
            // Progress is clamped to the total, which keeps the progress property at most 1.
            // Example: total 10, progress 9.5, delta 1 gives progress 10, state Harvestable and a
            // true result.
            if (growthProgress >= totalGrowthDuration)
            {
                growthProgress = totalGrowthDuration;
                state = PlantState.Harvestable;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Slot lifecycle order: Empty, then Growing after InitForRecipe, then Harvestable once growth
    /// reaches its duration.
    /// </summary>
    public enum PlantState
    {
        Empty,
        Growing,
        Harvestable,
    }

    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;

    public PlanterDefinition _myDef;

    /// <summary>
    /// Each entry is a struct, so slots must be changed through the array element
    /// (plantSlots[i].UpdateGrowth) rather than a copied local.
    /// </summary>
    public PlantSlot[] plantSlots;
    public bool isRunning;
    public int adjustedMaxPowerConsumption;
    public float adjustedPowerSatisfaction;

    public PlanterDefinition myDef
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => _myDef;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _myDef = value;
    }

    /// <summary>
    /// Kept out of serialization. In this file it is written only through the ref passed in
    /// SetGameObjReference.
    /// </summary>
    [NonSerialized]
    FunctionContainerForMachineInstance<PlanterInstance> _funcStruct;
    public FunctionContainerForMachineInstance<PlanterInstance> funcStruct => _funcStruct;

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref PlanterInstance inst) => ref inst.commonInfo;

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref GridInfo GetGridInfoRef(ref PlanterInstance inst) => ref inst.gridInfo;

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref PowerInfo GetPowerInfoRef(ref PlanterInstance inst) => ref inst.powerInfo;

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public GridInfo GetMyGridInfo() => gridInfo;

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) => gridInfo = newGridInfo;

    /// <summary>
    /// One inventory only, which GetOutputInventory and RefreshInventoryState both address at index
    /// 0.
    /// </summary>
    public int numInventories
    {
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => 1;
    }

    public float curEfficiency
    {
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get
        {
            // Gives the grid's transient power ratio, or 0 when off the grid or the ratio is zero
            // or negative. Example: connected with ratio 0.6 gives 0.6; a ratio of -0.2 gives 0.
            if (!gridInfo.isConnectedToGrid || gridInfo.transientPowerRatio <= 0f)
                return 0f;
            return gridInfo.transientPowerRatio;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetGameObjReference(GameObject obj)
    {
        FuncMachineInstance.SetGameObjReference(ref this, ref _funcStruct, obj);
    }

    [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(in PlanterInstance src) => PlanterInstance.CopyFrom(ref this, src);

    [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref Inventory GetOutputInventory()
    {
        // Returns a ref, so callers edit the stored inventory, not a copy.
        return ref commonInfo.resourceInventories[0];
    }

    [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SimUpdate(float dt)
    {
        // Forwards to the static overload with ref this, so simulation changes apply to this
        // instance.
        PlanterInstance.SimUpdate(ref this, dt);
    }

    [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public List<ResourceStack> TakeAll(bool actuallyTake)
    {
        // The definition handles the take and receives this instance by ref, so it may change it.
        return myDef.TakeAll(ref this, actuallyTake);
    }

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void RefreshInventoryState()
    {
        // The instance goes by value while the inventory goes by ref, so only inventory changes
        // made there persist.
        FuncMachineInstance.RefreshInventoryState(this, ref commonInfo.resourceInventories[0]);
    }

    [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool TakeAvailableRes(out ResourceStack stack, int filterType, int maxCount)
    {
        return myDef.TakeAvailableRes(this, out stack, filterType, maxCount);
    }

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref PlanterInstance me)
    {
        // The static form lets callers holding a ref to a stored instance skip the instance
        // method.
        return FuncMachineInstance.GetAllResourcesOnDeconstruct(ref me);
    }

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public List<ResourceStack> GetAllResourcesOnDeconstruct()
    {
        return GetAllResourcesOnDeconstruct(ref this);
    }

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool ValidateAddResources(ref PlanterInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        return FuncMachineInstance.ValidateAddResources(ref me, resId, inventoryIndex, out slotNum, validationType);
    }

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        return ValidateAddResources(ref this, resId, inventoryIndex, out slotNum, validationType);
    }

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool CanGiveAnyResource()
    {
        return FuncMachineInstance.CanGiveAnyResource(this);
    }

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool CanGiveResources(int resId, int count = 1)
    {
        return FuncMachineInstance.CanGiveResources(this, resId, count);
    }

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool AddResources(ref PlanterInstance me, int resId, out int remainder, int count = 1)
    {
        return FuncMachineInstance.AddResources(ref me, resId, out remainder, count);
    }

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool AddResources(int resId, out int remainder, int count)
    {
        return AddResources(ref this, resId, out remainder, count);
    }

    /// <summary>
    /// Explicit implementation for the single-parameter interface, routed to the same static
    /// CopyFrom as the public method.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    void IMachineInstance<PlanterInstance>.CopyFrom(in PlanterInstance src) => PlanterInstance.CopyFrom(ref this, src);
}
