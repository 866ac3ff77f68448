/*
 * Shared 32-slot bank where each take is all-or-nothing and recorded until FlushTakeExact.
 */
using System.Collections.Generic;

public class SharedResourceBank
{
    public static SharedResourceBank Instance = new SharedResourceBank();

    public readonly Inventory bank = new Inventory(32);
    readonly List<ResourceStack> pendingTake = new List<ResourceStack>();

    public bool TryTakeResources(List<ResourceStack> cost)
    {
        foreach (ResourceStack stack in cost)
        {
            // Every cost is checked before anything is removed, so a failing cost leaves the bank
            // untouched.
            if (!bank.Contains(stack.resourceId, stack.amount))
                return false;
        }
        foreach (ResourceStack stack in cost)
        {
            bank.TryRemoveResourceOrQuantity(stack.resourceId, stack.amount, out _);
            pendingTake.Add(stack);
        }
        return true;
    }

    public void FlushTakeExact()
    {
        // Puts each recorded stack back into the bank, then clears the record.
        foreach (ResourceStack stack in pendingTake)
            bank.TryAddResourceOrQuantity(stack.resourceId, stack.amount, out _);
        pendingTake.Clear();
    }
}
