/*
 * Carries a recipe id and batch count and applies them to a player's server inventory. Craft first
 * checks every ingredient with peek-only removals and stops there in peek mode; otherwise it
 * removes the ingredients and adds the result. ProcessOnClient runs the real craft for the sender.
 */
using System;

[Serializable]
public class CraftInfo : NetworkActionInfo
{
    public int recipeId;
    public int count = 1;

    public override void ProcessOnClient()
    {
        Craft(NetworkLibrary.GetPlayer(senderNetId), false);
        ActionProcessed = true;
    }

    public bool Craft(NetworkedPlayer player, bool peekOnly)
    {
        SchematicsRecipeData recipe = GameData.instance?.GetRecipe(recipeId);
        if (player == null || recipe == null || count <= 0)
            return false;
        for (int i = 0; i < recipe.resIds.Length; i++)
        {
            // An ingredient with no matching amount counts as 1; e.g. ids {a,b}, amounts {2},
            // count 3 needs 6 of a and 3 of b.
            int needed = (i < recipe.resAmounts.Length ? recipe.resAmounts[i] : 1) * count;
            if (!player.serverInventory.TryRemoveResourceOrQuantity(recipe.resIds[i], needed, peekOnly: true))
                return false;
        }
        if (peekOnly)
            return true;
        for (int i = 0; i < recipe.resIds.Length; i++)
            player.serverInventory.TryRemoveResourceOrQuantity(recipe.resIds[i], (i < recipe.resAmounts.Length ? recipe.resAmounts[i] : 1) * count);
        // A recipe whose numberToCraft is below 1 still yields one per batch.
        player.serverInventory.TryAddResourceOrQuantity(recipe.resultId, Math.Max(recipe.numberToCraft, 1) * count, out _);
        return true;
    }

    public override string ToString()
    {
        return $"{nameof(recipeId)}: {recipeId}, {nameof(count)}: {count}";
    }
}
