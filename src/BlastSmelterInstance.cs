/*
 * Holds one blast smelter's state and runs its batch cycle over three inventories: input (0),
 * output (1) and fuel (2). UpdateCrafting counts cooldown up to the definition's runtime limit,
 * then asks HasResourcesToCraft whether a blast can happen; that check may consume fuel and
 * refreshes the fuel flag. On success, TakeResourcesToCraft moves input to output, takes fuel and
 * queues the blast animation read by the definition's visuals. Validation for the input inventory
 * can set targetRecipe from the incoming resource. The fuel helpers keep currentFuelInfo and
 * hasFuel in step with the fuel inventory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using static BlastSmelterDefinition;

[Serializable]
public struct BlastSmelterInstance : IMachineInstance<BlastSmelterInstance, BlastSmelterDefinition>
{
    public const int BASE_ITERATIONS_COUNT = 2;

    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public BlastSmelterDefinition _myDef;
    public BlastSmelterDefinition myDef
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _myDef;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _myDef = value;
        }
    }

    public SchematicsRecipeData targetRecipe;

    /// <summary>
    /// Fuel type in use, set from the first fuel slot by RefreshHasFuel and RefreshInventoryState.
    /// </summary>
    public ResourceInfo currentFuelInfo;
    /// <summary>
    /// Counts up in scaled seconds toward runtimeSettings.cooldown; reaching the limit allows a
    /// blast attempt.
    /// </summary>
    public float cooldown;
    public bool hasFuel;
    public static float smelterSpeedMultiplier;
    /// <summary>
    /// Set on each blast and cleared by BlastSmelterDefinition.UpdateAnims after it plays the blast
    /// particles.
    /// </summary>
    public bool queuedBlastAnim;

    //save data for dirty checking
    public int lastFuel;
    public int lastOutputResource;
    public int lastOutputAmount;

    public FunctionContainerForMachineInstance<BlastSmelterInstance> funcStruct
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return myDef.funcContainer;
        }
    }

    #region INIT_STUFF

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref BlastSmelterInstance inst)
    {
        return ref inst.commonInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref BlastSmelterInstance inst)
    {
        return ref inst.gridInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref BlastSmelterInstance inst)
    {
        return ref inst.powerInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo()
    {
        return gridInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo)
    {
        gridInfo = newGridInfo;
    }

    public int numInventories
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Input, output and fuel.
            return 3;
        }
    }
    public float curEfficiency
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Reports the runtime cooldown, not a ratio.
            return myDef.runtimeSettings.cooldown;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj)
    {
        //NOTING I don't like that this is stateful information...not what a struct is meant for
        _myDef.currentMachine = obj;
    }

    #endregion

    #region LOGIC_STUFF

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in BlastSmelterInstance src)
    {
        commonInfo = src.commonInfo;
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        _myDef = src.myDef;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetOutputInventory()
    {
        return ref commonInfo.resourceInventories[1];
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetInputInventory()
    {
        return ref commonInfo.resourceInventories[0];
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetFuelInventory()
    {
        return ref commonInfo.resourceInventories[2];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
    {
        UpdateCrafting(dt);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateCrafting(float dt)
    {
        // Counting and firing happen on separate ticks: the tick that reaches the limit only caps
        // cooldown, and the next tick tries the blast; with a limit of 10, a multiplier of 1 and a
        // dt of 0.5, a refill takes 20 ticks.
        if (cooldown >= myDef.runtimeSettings.cooldown)
        {
            if (HasResourcesToCraft())
            {
                // Fuel for this blast is taken as resources are moved.
                TakeResourcesToCraft();

                queuedBlastAnim = true;
                cooldown = 0;
                return;
            }
            else
            {
                // A failed attempt holds cooldown at the limit, so each following tick retries.
                cooldown = myDef.runtimeSettings.cooldown;
            }
        } else
        {
            cooldown = Mathf.Min(cooldown + dt * smelterSpeedMultiplier, myDef.runtimeSettings.cooldown);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasResourcesToCraft()
    {
        Inventory inInventory = GetInputInventory();
        // The input's first slot must hold more than chunkMaximum minus the runtime cooldown, e.g.
        // more than 490 units when the values are 500 and 10.
        if (inInventory.resources[0].amount <= myDef.chunkMaximum - myDef.runtimeSettings.cooldown)
            return false;
        if (!hasFuel)
        {
            // With no fuel flag, one fuel use is tried now; ConsumeFuel removes fuelStackLimit
            // units when they are present.
            if (!ConsumeFuel())
                return false;
        }

        Inventory outInventory = GetOutputInventory();
        // Requires a target recipe; fails when CanAddResourceOrQuantity reports a negative value
        // for any ingredient's amount of the result.
        for (int i = 0; i < targetRecipe.resIds.Length; i++)
        {
            if (outInventory.CanAddResourceOrQuantity(targetRecipe.resultId, (short)targetRecipe.resAmounts[i]) < 0)
            {
                return false;
            }
        }

        // The fuel flag is re-read from the fuel inventory after any consumption above.
        RefreshHasFuel();

        if (!hasFuel)
            return false;

        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TakeResourcesToCraft(bool takeAll = false)
    {
        ref Inventory fuelInv = ref commonInfo.resourceInventories[2];
        // takeAll removes a full stack of the current fuel; otherwise fuelStackLimit units are
        // removed.
        fuelInv.TryRemoveResourceOrQuantity(currentFuelInfo.UniqueId, (short)(takeAll ? currentFuelInfo.maxItemStack : takeAll ? 1 : myDef.fuelStackLimit), out _);

        Inventory inInventory = GetInputInventory();
        ref Inventory outInventory = ref GetOutputInventory();
        for (int i = 0; i < targetRecipe.resIds.Length; i++)
        {
            // Adds the result once per ingredient, each time at that ingredient's amount,
            // multiplied by cooldown when takeAll is set.
            outInventory.TryAddResourceOrQuantity(targetRecipe.resultId, (ushort)((takeAll ? cooldown : 1) * targetRecipe.resAmounts[i]), out _);
        }

        // The input is drained by the runtime cooldown value per blast, e.g. 10 units for a
        // cooldown of 10, or by chunkMaximum minus cooldown with takeAll.
        inInventory.TryRemoveResourceOrQuantity(inInventory.resources[0].resourceId, (short)(takeAll ? 
            (myDef.chunkMaximum - myDef.runtimeSettings.cooldown) :
            myDef.runtimeSettings.cooldown
            ), out _);

        // Refreshes the fuel flag after the fuel removal above.
        RefreshHasFuel();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ConsumeFuel()
    {
        ref Inventory fuelInv = ref commonInfo.resourceInventories[2];
        // Needs fuelStackLimit units of the current fuel; otherwise the flag is re-read without
        // removing anything.
        if (fuelInv.Contains(currentFuelInfo.UniqueId, (short)myDef.fuelStackLimit))
        {
            fuelInv.TryRemoveResourceOrQuantity(currentFuelInfo.UniqueId, (short)myDef.fuelStackLimit, out _);
            return true;
        }   else
        {
            RefreshHasFuel();
            return hasFuel;
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshHasFuel()
    {
        ref Inventory fuelInv = ref commonInfo.resourceInventories[2];
        // Fuel counts as present when the inventory holds at least fuelStackLimit units, e.g. 0
        // against a limit of 1 clears the flag; the current fuel type switches to whatever sits in
        // the first slot.
        if (fuelInv.Count >= myDef.fuelStackLimit)
        {
            if (currentFuelInfo.UniqueId != fuelInv.resources[0].resourceId)
            {
                currentFuelInfo = ResourceInfo.GetInfo(fuelInv.resources[0].resourceId);
            }
            hasFuel = true;
        }
        else
        {
            hasFuel = false;
        }
        // Notifies the input handler, when one exists, of the fuel now in use.
        InputHandler.instance?.RefreshBarAmount(currentFuelInfo);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RefreshInventoryState(ref BlastSmelterInstance me)
    {
        Inventory fuelInv = me.commonInfo.resourceInventories[2];
        // A UniqueId of -1 means no fuel is set: the first slot's resource is adopted, or the
        // method returns without refreshing when that slot is empty too; an empty fuel inventory
        // resets an existing fuel to nullInfo.
        if (me.currentFuelInfo.UniqueId == -1)
        {
            if (fuelInv.resources[0].resourceId != -1)
            {
                me.currentFuelInfo = ResourceInfo.GetInfo(fuelInv.resources[0].resourceId);
            }
            else return;
        }
        else
        {
            if (fuelInv.Count == 0)
                me.currentFuelInfo = ResourceInfo.nullInfo;
        }

        me.RefreshHasFuel();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshInventoryState()
    {
        RefreshInventoryState(ref this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref BlastSmelterInstance me)
    {
        List<ResourceStack> resList = new List<ResourceStack>();
        // Collected in the order fuel, output, input, skipping empty slots.
        Inventory inv = me.commonInfo.resourceInventories[2];
        for (int i = 0; i < inv.slotMax; i++)
        {
            if (inv.resources[i].resourceId >= 0 && inv.resources[i].amount > 0)
                resList.Add(new ResourceStack(inv.resources[i].resourceId, inv.resources[i].amount));
        }
        inv = me.commonInfo.resourceInventories[1];
        for (int i = 0; i < inv.slotMax; i++)
        {
            if (inv.resources[i].resourceId >= 0 && inv.resources[i].amount > 0)
                resList.Add(new ResourceStack(inv.resources[i].resourceId, inv.resources[i].amount));
        }
        inv = me.commonInfo.resourceInventories[0];
        for (int i = 0; i < inv.slotMax; i++)
        {
            if (inv.resources[i].resourceId >= 0 && inv.resources[i].amount > 0)
                resList.Add(new ResourceStack(inv.resources[i].resourceId, inv.resources[i].amount));
        }
        return resList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> GetAllResourcesOnDeconstruct()
    {
        return GetAllResourcesOnDeconstruct(ref this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static BlastSmelterInstance()
    {
        // Loaded once from GameData.instance, before the type's static members are first used.
        smelterSpeedMultiplier = GameData.instance.smelterSpeedMultiplier;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool AddResources(ref BlastSmelterInstance me, int resId, out int remainder, int count = 1)
    {
        remainder = 0;

        // Entry always targets the input inventory first, with the definition's validation for
        // inventory 0, which may also set targetRecipe.
        if (!me.ValidateAddResources(resId, 0, out int slotNum, me.myDef.addResourcesValidation_0))
            return false;

        ref Inventory inv = ref me.commonInfo.resourceInventories[0];

        bool contains = inv.Contains(resId, out int firstSlot);
        // When at least one unit fits, the add happens and false is returned; only when nothing
        // fits is the fuel inventory's validation result returned, and that path adds nothing.
        if (inv.CanAddResourceOrQuantity(resId, (short)count, firstSlot) > 0)
        {

            inv.TryAddResourceOrQuantity(resId, (short)count, out remainder, firstSlot);

            return false;
        }
        else
        {
            return ValidateAddResources(ref me, resId, 2, out slotNum, me.myDef.addResourcesValidation_2);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, out int remainder, int count)
    {
        return AddResources(ref this, resId, out remainder, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ValidateAddResources(ref BlastSmelterInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        slotNum = 0;
        switch (validationType)
        {
            case AddResourceValidationType.DisallowAll: return false;
            case AddResourceValidationType.AllowSame:
                // For the input, acceptance comes from CanTakeResourceHelper; an accepted resource
                // sets targetRecipe to the helper's choice and reports its slot.
                if (inventoryIndex == 0)
                {
                    bool cond = me.CanTakeResourceHelper(resId, out SchematicsRecipeData newTarget);

                    if (cond)
                    {
                        me.targetRecipe = newTarget;
                        me.commonInfo.resourceInventories[inventoryIndex].Contains(resId, out slotNum, -1);
                    }

                    return cond;
                }
                // The output needs the resource already present; fuel must be a fuel resource and
                // either be already held within slotLimiter_2 or go into an empty fuel inventory.
                if (inventoryIndex != 2)
                    return me.commonInfo.resourceInventories[inventoryIndex].Contains(resId);
                else
                    return (me.commonInfo.resourceInventories[inventoryIndex].Contains(resId, out slotNum, 0, me.myDef.slotLimiter_2) || me.commonInfo.resourceInventories[inventoryIndex].Count == 0) &&
                        ResourceInfo.GetInfo(resId).isFuel;
        }

        // Any validation type other than DisallowAll and AllowSame accepts with slot 0.
        return true;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        return ValidateAddResources(ref this, resId, inventoryIndex, out slotNum, validationType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanTakeResourceHelper2(int resId, out SchematicsRecipeData newTarget)
    {
        if (targetRecipe == null)
        {
            // Picks the first recipe in the resource's relevant list with exactly one ingredient,
            // or null when none qualifies.
            newTarget = ResourceInfo.GetInfo(resId).relevantSchematics.Find(recipe => recipe.resIds.Length == 1);
            return newTarget != null;
        }

        // Refuses a resource equal to the current recipe's result; with no recipe a resource
        // passes when a one-ingredient recipe smelts it, which becomes the target.
        if (targetRecipe.resultId == resId)
        {
            newTarget = null;
            return false;
        }

        // Any other resource is accepted with the current recipe unchanged.
        newTarget = targetRecipe;
        return true;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanTakeResourceHelper(int resId, out SchematicsRecipeData newTarget)
    {
        // Thin wrapper used by ValidateAddResources.
        return CanTakeResourceHelper2(resId, out newTarget);
    }

    #endregion

    #region BUILD_STUFF

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineInstance<BlastSmelterInstance>.CopyFrom(in BlastSmelterInstance src)
    {
        commonInfo = src.commonInfo;
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        _myDef = src.myDef;
    }
    #endregion
}
