/*
 * Finds the machines currently set to craft a given recipe. It scans every registered machine
 * reference in MachineManager.Instance and keeps valid assemblers whose target recipe id matches.
 * When there is no manager it returns an empty list, never null.
 */
using System.Collections.Generic;

public static class ResourceQuery
{
    public static List<GenericMachineInstanceRef> GetMachinesThatProduceThisItem(int recipeId)
    {
        List<GenericMachineInstanceRef> producers = new List<GenericMachineInstanceRef>();
        MachineManager manager = MachineManager.Instance;
        if (manager == null)
            return producers;
        foreach (GenericMachineInstanceRef machine in manager.machineRefById.Values)
        {
            if (machine.isValid && machine.machineType == MachineTypeEnum.Assembler)
            {
                // Assemblers with no target recipe are skipped by the null check below.
                SchematicsRecipeData recipe = machine.Get<AssemblerInstance>().targetRecipe;
                if (recipe != null && recipe.recipeId == recipeId)
                    producers.Add(machine);
            }
        }
        return producers;
    }
}
