/*
 * Advances planter simulation: each tick it seeds empty plant slots from the matching inventory
 * slot and grows the slots that are already growing, with power efficiency scaling the rate. Plant
 * slot i draws its seed only from inventory slot i, and planting recipes are looked up among
 * GameData's schematics. CopyFrom gives a copy its own slot array, and the grid origin also serves
 * as the visual translation.
 */
using UnityEngine;

public partial struct PlanterInstance
{
    public bool IsOn => commonInfo.isOn;

    public static void CopyFrom(ref PlanterInstance me, in PlanterInstance src)
    {
        me = src;
        // Clone gives the copy a new array, so replacing an entry in one planter's array does not
        // alter the other's.
        me.plantSlots = src.plantSlots == null ? null : (PlantSlot[])src.plantSlots.Clone();
    }

    public static void SimUpdate(ref PlanterInstance me, float dt)
    {
        // Cleared first, so isRunning ends true only when at least one slot grew during this tick.
        me.isRunning = false;
        if (!me.IsOn || me.plantSlots == null)
            return;
        // Unpowered planters grow at full rate; powered ones scale it by efficiency, so dt 0.5 at
        // 0.8 efficiency advances growth by 0.4.
        float growthRate = me.powerInfo.requiresPower ? me.curEfficiency : 1f;
        Inventory inv = me.commonInfo.resourceInventories != null && me.commonInfo.resourceInventories.Length > 0 ? me.commonInfo.resourceInventories[0] : null;
        for (int i = 0; i < me.plantSlots.Length; i++)
        {
            ref PlantSlot slot = ref me.plantSlots[i];
            // The i < slotMax test keeps plant slots beyond the inventory's size from indexing
            // past its slots.
            if (slot.state == PlantState.Empty && inv != null && i < inv.slotMax && !inv.resources[i].isEmpty)
            {
                SchematicsRecipeData recipe = FindPlantingRecipe(inv.resources[i].resourceId);
                if (recipe != null)
                    slot.InitForRecipe(recipe);
            }
            if (slot.state == PlantState.Growing)
            {
                slot.UpdateGrowth(dt * growthRate);
                me.isRunning = true;
            }
        }
    }

    public static SchematicsRecipeData FindPlantingRecipe(int seedId)
    {
        if (GameData.instance == null)
            return null;
        // Returns the first recipe that has a positive growth time and whose first input is the
        // seed; List.Find gives null when none matches.
        return GameData.instance.schematicsRecipes.Find(recipe => recipe.growthTime > 0f && recipe.resIds.Length > 0 && recipe.resIds[0] == seedId);
    }

    public Vector3 TransientGridTransformTranslation()
    {
        return gridInfo.originGridCoord;
    }
}
