/*
 * Payload naming a planter machine and a slot. Harvest, shared by the host and client paths,
 * checks that the machine is a valid planter and that the slot is harvestable, gives the player
 * the recipe result, then empties the slot.
 */
using System;

[Serializable]
public class HarvestPlantInfo : NetworkActionInfo
{
    public uint machineID;
    public int slotIndex;

    public override void ProcessOnClient()
    {
        Harvest(NetworkLibrary.GetPlayer(senderNetId));
        // The client marks the action processed even when Harvest returns false.
        ActionProcessed = true;
    }

    public bool Harvest(NetworkedPlayer player)
    {
        GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineID);
        if (player == null || !machine.isValid || machine.machineType != MachineTypeEnum.Planter)
            return false;
        // Taken by ref so that MakeEmpty changes the stored planter.
        ref PlanterInstance planter = ref machine.Get<PlanterInstance>();
        if (planter.plantSlots == null || slotIndex < 0 || slotIndex >= planter.plantSlots.Length || planter.plantSlots[slotIndex].state != PlanterInstance.PlantState.Harvestable)
            return false;
        SchematicsRecipeData recipe = GameData.instance?.GetRecipe(planter.plantSlots[slotIndex].recipeId);
        // At least one item is given, so numberToCraft 0 still yields 1. Without a recipe nothing
        // is given, but the slot is still emptied.
        if (recipe != null)
            player.serverInventory.TryAddResourceOrQuantity(recipe.resultId, Math.Max(recipe.numberToCraft, 1), out _);
        planter.plantSlots[slotIndex].MakeEmpty();
        return true;
    }

    public override string ToString()
    {
        return $"{nameof(machineID)}: {machineID}, {nameof(slotIndex)}: {slotIndex}";
    }
}
