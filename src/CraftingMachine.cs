/// <summary>
/// Overwrites every output slot that reports isEmpty with ResourceStack.emptyStack and leaves
/// filled slots untouched.
/// </summary>
public static class CraftingMachine
{
    public static void InitCraftingResources<T>(ref T inst, in Inventory outputInventory) where T : struct, IMachineInstance<T>
    {
        for (int i = 0; i < outputInventory.resources.Length; i++)
        {
            if (outputInventory.resources[i].isEmpty)
                outputInventory.resources[i] = ResourceStack.emptyStack;
        }
    }
}
