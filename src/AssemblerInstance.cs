/*
 * Holds one assembler's simulation state and runs its crafting loop. Each SimUpdate advances
 * UpdateCrafting, which takes a full set of ingredients from the input inventory (index 0) when a
 * cycle starts. It then accumulates time until curCraftingDuration is reached and adds
 * outputEfficiency units of the result to the output inventory (index 1). Tuning comes from the
 * definition's runtimeSettings and a static speed multiplier loaded once from GameData. Resource
 * entry, validation and deconstruction refunds use the same two inventories.
 */
using Rewired;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public struct AssemblerInstance : IMachineInstance<AssemblerInstance, AssemblerDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    /// <summary>
    /// This definition object is shared, so every assembler built from it reads the same
    /// runtimeSettings through this reference.
    /// </summary>
    public AssemblerDefinition _myDef;
    public AssemblerDefinition myDef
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

    /// <summary>
    /// Null means no recipe: progress reads 0, HasSpaceToCraftOutput fails and UpdateCrafting stays
    /// idle.
    /// </summary>
    public SchematicsRecipeData targetRecipe;

    /// <summary>
    /// True from the moment ingredients are taken until the cycle's output is produced.
    /// </summary>
    public bool isCrafting;

    public int maxIngredients;

    /// <summary>
    /// Seconds accumulated in the current cycle, summed from the dt passed to UpdateCrafting.
    /// </summary>
    public float timeCrafting;
    /// <summary>
    /// Set once by the static constructor from GameData.instance and shared by all assemblers.
    /// </summary>
    public static float assemblerSpeedMultiplier;

    public FunctionContainerForMachineInstance<AssemblerInstance> funcStruct
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return myDef.funcContainer;
        }
    }

    #region INIT_STUFF

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref AssemblerInstance inst)
    {
        return ref inst.commonInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref AssemblerInstance inst)
    {
        return ref inst.gridInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref AssemblerInstance inst)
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
            return 2;
        }
    }
    public float curEfficiency
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return myDef.runtimeSettings.craftingEfficiency;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj)
    {
        //NOTING I don't like that this is stateful information...not what a struct is meant for
        InputHandler.instance?.BarCheck();
        // The object is stored on the definition, so every instance sharing it sees the object
        // from the most recent call.
        _myDef.currentMachine = obj;
    }

    #endregion

    #region LOGIC_STUFF

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in AssemblerInstance src)
    {
        // Only the shared machine parts and the definition are copied; recipe, crafting flag and
        // elapsed time keep the destination's values.
        commonInfo = src.commonInfo;
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        _myDef = src.myDef;
    }

    public float progress
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => targetRecipe == null ? 0f : timeCrafting / curCraftingDuration;
    }

    public float curCraftingDuration
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => myDef.runtimeSettings.craftingEfficiency * targetRecipe.craftTimeMult * assemblerSpeedMultiplier;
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
    public void SimUpdate(float dt)
    {
        UpdateCrafting(dt);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetOutputAmount()
    {
        return myDef.runtimeSettings.outputEfficiency;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateCrafting(float dt)
    {
        // Any failed gate stops the craft without clearing timeCrafting; the power gate passes
        // only when hasValidPower equals requiresPower, e.g. both false.
        if (!gridInfo.isActive || !HasSpaceToCraftOutput() || powerInfo.hasValidPower != powerInfo.requiresPower)
        {
            isCrafting = false;
            return;
        }

        if (targetRecipe != null)
        {
            bool hasResources = HasResourcesToCraft();
            // A new cycle consumes the ingredients and sets the flag but adds no time on this
            // tick; time starts counting on the next one.
            if (isCrafting == false && hasResources)
            {
                TakeResourcesToCraft();
                isCrafting = true;
            }
            else if (isCrafting)
            {
                // The ingredients were taken when the cycle started, so a running craft needs no
                // second set in the input.
                timeCrafting += dt;
                if (timeCrafting >= curCraftingDuration)
                {
                    timeCrafting = 0;
                    // The finished cycle ends here so the next one takes its ingredients again.
                    isCrafting = false;
                    int outputId = targetRecipe.resultId;
                    Inventory outInventory = GetOutputInventory();

                    int outputAmount = myDef.runtimeSettings.outputEfficiency;

                    // The add result is ignored; room for the full amount was confirmed by
                    // HasSpaceToCraftOutput at the top of this call.
                    int outputResult = outInventory.TryAddResourceOrQuantity(outputId, (short)outputAmount, out _);
                }
            }
        } else
        {
            isCrafting = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasSpaceToCraftOutput()
    {
        if (targetRecipe == null) return false;
        Inventory inv = GetOutputInventory();
        // Needs room for the whole batch: with outputEfficiency 2, CanAddResourceOrQuantity must
        // report at least 2.
        return inv.CanAddResourceOrQuantity((ushort)targetRecipe.resultId, (short)myDef.runtimeSettings.outputEfficiency) >= myDef.runtimeSettings.outputEfficiency;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasResourcesToCraft()
    {
        Inventory inInventory = GetInputInventory();
        // Requires a non-null targetRecipe; returns false at the first ingredient held in less
        // than its recipe amount.
        for (int i = 0; i < targetRecipe.resIds.Length; i++)
        {
            if (!inInventory.Contains(targetRecipe.resIds[i], (int)targetRecipe.resAmounts[i]))
            {
                return false;
            }
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TakeResourcesToCraft()
    {
        Inventory inInventory = GetInputInventory();
        // Removes each ingredient's full amount; UpdateCrafting checks HasResourcesToCraft first,
        // so each removal has stock.
        for (int i = 0; i < targetRecipe.resIds.Length; i++)
        {
            inInventory.TryRemoveResourceOrQuantity(targetRecipe.resIds[i], (short)targetRecipe.resAmounts[i], out _);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetRecipe(SchematicsRecipeData recipe)
    {
        targetRecipe = recipe;
        // The input inventory is aimed at the first ingredient only; a null recipe clears the
        // target but leaves both inventory targets unchanged.
        if(recipe != null)
        {
            commonInfo.resourceInventories[0].SetTargetResourceType(recipe.resIds[0]);
            commonInfo.resourceInventories[1].SetTargetResourceType(recipe.resultId);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref AssemblerInstance me)
    {
        List<ResourceStack> resList = new List<ResourceStack>();
        Inventory inv;
        // The loop count comes from numInventories.
        for(int j = 0; j < me.numInventories; j++)
        {
            inv = me.commonInfo.resourceInventories[j];
            for (int i = 0; i < inv.slotMax; i++)
            {
                // Slots with a negative id or a zero amount count as empty and are skipped.
                if (inv.resources[i].resourceId >= 0 && inv.resources[i].amount > 0)
                    resList.Add(new ResourceStack(inv.resources[i].resourceId, inv.resources[i].amount));
            }
        }

        // Adds back the recipe's worth of ingredients an in-progress craft took when it started.
        if(me.isCrafting)
        {
            for (int i = 0; i < me.targetRecipe.resIds.Length; i++)
                resList.Add(new ResourceStack(me.targetRecipe.resIds[i], (int)me.targetRecipe.resAmounts[i]));
        }

        return resList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> GetAllResourcesOnDeconstruct()
    {
        return GetAllResourcesOnDeconstruct(ref this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static AssemblerInstance()
    {
        // Runs once, before the type's static members are first used, so GameData.instance must
        // exist by then.
        assemblerSpeedMultiplier = GameData.instance.assemblerSpeedMultiplier;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ValidateAddResources(ref AssemblerInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        slotNum = 0;
        switch(validationType)
        {
            // DisallowAll rejects; AllowSame accepts only a resource already in that inventory and
            // reports its slot; any other validation type accepts with slot 0.
            case AddResourceValidationType.DisallowAll:
                return false;
            case AddResourceValidationType.AllowSame:
                bool cond = me.commonInfo.resourceInventories[inventoryIndex].Contains(resId);

                if (cond)
                {
                    me.commonInfo.resourceInventories[inventoryIndex].Contains(resId, out slotNum, -1);
                }
                return cond;
            default:
                return true;

        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        return ValidateAddResources(ref this, resId, inventoryIndex, out slotNum, validationType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool AddResources(ref AssemblerInstance me, int resId, out int remainder, int count = 1)
    {
        remainder = 0;

        // Entry always goes to the input inventory, checked with the definition's validation
        // setting for that inventory.
        if (!me.ValidateAddResources(resId, 0, out int slotNum, me.myDef.addResourcesValidation_0))
            return false;

        ref Inventory inv = ref me.commonInfo.resourceInventories[0];

        bool contains = inv.Contains(resId, out int firstSlot);
        // Succeeds when at least one unit fits, using the found slot as a hint; the leftover count
        // comes back in remainder, and a partial add still returns true.
        if (inv.CanAddResourceOrQuantity(resId, (short)count, firstSlot) > 0)
        {

            inv.TryAddResourceOrQuantity(resId, (short)count, out remainder, firstSlot);

            return true;
        }
        else
        {

            return false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, out int remainder, int count)
    {
        return AddResources(ref this, resId, out remainder, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanCraftRecipe(SchematicsRecipeData recipe)
    {
        //Making sure we have enough inputs to make this item
        Inventory inv = GetInputInventory();
        // Same ingredient check as HasResourcesToCraft, but for any recipe passed in rather than
        // the current target.
        for (int j = 0; j < recipe.resIds.Length; j++)
        {
            if (!inv.Contains(recipe.resIds[j], (int)recipe.resAmounts[j]))
            {
                return false;
            }
        }

        return true;
    }
    #endregion

    #region BUILD_STUFF

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineInstance<AssemblerInstance>.CopyFrom(in AssemblerInstance src)
    {
        // The explicit interface version does the same copy as CopyFrom above.
        commonInfo = src.commonInfo;
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        _myDef = src.myDef;
    }

    #endregion
}
