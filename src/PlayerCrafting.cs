/*
 * Keeps per-location lists of recipes the shown inventory can currently afford, rebuilt on demand
 * from the crafting manager's full recipe dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCrafting : MonoBehaviour
{
    public List<NetworkInventorySlot> fabricationGrid = new List<NetworkInventorySlot>();
    public InventoryWrapper.Category displayedCategory = InventoryWrapper.Category.PlayerInventory;
    public GameObject fabricationSlotGrid;
    public GameObject baseCraftingGrid;
    public PlayerProgressionTracking playerProgress;
    public readonly Dictionary<RecipeLocationCategory.Type, List<SchematicsRecipeData>> craftableRecipes = new Dictionary<RecipeLocationCategory.Type, List<SchematicsRecipeData>>();

    public void UpdateTables(RecipeLocationCategory.Type category, bool clearResponses)
    {
        // clearResponses swaps in a new list, while otherwise the existing list is cleared in
        // place, so any holder of the old list sees it emptied.
        if (clearResponses || !craftableRecipes.TryGetValue(category, out List<SchematicsRecipeData> recipes))
            craftableRecipes[category] = recipes = new List<SchematicsRecipeData>();
        else
            recipes.Clear();
        InventoryWrapper inventory = InventoryUI.instance != null ? InventoryUI.instance.shownInventory : null;
        // With no inventory on screen the category's list is left empty rather than stale.
        if (inventory == null)
            return;
        // Every recipe in the dictionary is checked; the category only chooses which list receives
        // the results.
        foreach (SchematicsRecipeData recipe in Crafting.CraftingManager.recipeDictionary.Values)
        {
            bool canCraft = true;
            for (int i = 0; i < recipe.resIds.Length && canCraft; i++)
                canCraft = inventory.GetResourceAmount(recipe.resIds[i]) >= (i < recipe.resAmounts.Length ? recipe.resAmounts[i] : 1);
            if (canCraft)
                recipes.Add(recipe);
        }
    }
}
