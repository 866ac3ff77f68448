/*
 * Classifies where a recipe may be crafted, building a new object from a machine type or an
 * inventory category.
 */
using System;

[Serializable]
public class RecipeLocationCategory
{
    public enum Type
    {
        NotCraftable,
        WristCrafting,
        BaseCrafting
    }

    public Type type;

    public RecipeLocationCategory(Type type)
    {
        this.type = type;
    }

    public static RecipeLocationCategory ForMachine(GenericMachineInstanceRef machine)
    {
        // Only assemblers give base crafting; any other machine is not craftable.
        return new RecipeLocationCategory(machine.machineType == MachineTypeEnum.Assembler ? Type.BaseCrafting : Type.NotCraftable);
    }

    public static RecipeLocationCategory Of(InventoryWrapper.Category category)
    {
        // Both player crafting categories map to wrist crafting; unmatched categories fall to not
        // craftable.
        switch (category)
        {
            case InventoryWrapper.Category.PlayerCrafting:
            case InventoryWrapper.Category.PlayerExternalCrafting:
                return new RecipeLocationCategory(Type.WristCrafting);
            case InventoryWrapper.Category.BaseCrafting:
                return new RecipeLocationCategory(Type.BaseCrafting);
            default:
                return new RecipeLocationCategory(Type.NotCraftable);
        }
    }
}
