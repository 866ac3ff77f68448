/*
 * Static helpers that give machine instance structs their default inventory behaviour: collecting
 * every non-empty stack, checking whether a resource may enter one inventory, and spreading a
 * count across all inventories. Each reads the inventories array through GetCommonInfoRef.
 * AddResourcesSimple asks the instance's own ValidateAddResources, with the Add type, before
 * adding to each inventory, so an instance that replaces the default validation decides which
 * inventories accept.
 */
using System.Collections.Generic;

public static class GenericMachineResourceFunctions
{
    public static List<ResourceStack> GetResourcesFromAllInventories<T>(ref T me) where T : struct, IMachineInstance<T>
    {
        List<ResourceStack> resList = new List<ResourceStack>();
        Inventory[] inventories = me.GetCommonInfoRef(ref me).resourceInventories;
        // A null inventories array gives an empty list, never null.
        if (inventories == null)
            return resList;
        foreach (Inventory inv in inventories)
        {
            foreach (ResourceStack stack in inv.resources)
            {
                if (!stack.isEmpty)
                    resList.Add(new ResourceStack(stack.resourceId, stack.amount));
            }
        }
        return resList;
    }

    public static bool ValidateAddResourceSimple<T>(T me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType) where T : struct, IMachineInstance<T>
    {
        slotNum = 0;
        Inventory[] inventories = me.GetCommonInfoRef(ref me).resourceInventories;
        // A null array or an out-of-range index returns false with slotNum left at 0.
        if (inventories == null || inventoryIndex < 0 || inventoryIndex >= inventories.Length)
            return false;
        Inventory inv = inventories[inventoryIndex];
        switch (validationType)
        {
            case AddResourceValidationType.DisallowAll:
                return false;
            case AddResourceValidationType.AllowSame:
                // AllowSame succeeds only if the inventory already holds resId; slotNum is then
                // that slot.
                return inv.Contains(resId, out slotNum);
            default:
                // Every other type, Add included, reports the existing slot or 0 and succeeds if
                // at least one unit fits.
                if (!inv.Contains(resId, out slotNum))
                    slotNum = 0;
                return inv.CanAddResourceOrQuantity(resId, 1) > 0;
        }
    }

    public static bool AddResourcesSimple<T>(ref T me, int resId, out int remainder, int count) where T : struct, IMachineInstance<T>
    {
        remainder = count;
        Inventory[] inventories = me.GetCommonInfoRef(ref me).resourceInventories;
        if (inventories == null || inventories.Length == 0)
            return false;
        // The loop stops as soon as nothing is left to place.
        for (int i = 0; i < inventories.Length && remainder > 0; i++)
        {
            if (!me.ValidateAddResources(resId, i, out _, AddResourceValidationType.Add))
                continue;
            // The leftover is written back into remainder; for count 10, if the first inventory
            // takes 6, the next one is offered 4.
            inventories[i].TryAddResourceOrQuantity(resId, remainder, out remainder);
        }
        // True if anything was placed, even in part: count 10 with remainder 4 returns true, and
        // remainder 10 returns false.
        return remainder < count;
    }
}
