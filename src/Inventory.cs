/*
 * Fixed-size array of resource stacks with add, remove, search and compaction operations. Slot 0
 * can be reserved for one resource id through targetResourceId, which CanHold enforces for empty
 * slots during adds. Adds first top up existing stacks of the same id, then fill empty slots, each
 * up to the resource's maxItemStack. Removals drain from the last slot backward. CollapseInventory
 * merges partial stacks and marks the inventory collapsed until ResetCollapsedState clears the
 * flag.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Inventory
{
    public ResourceStack[] resources;
    /// <summary>
    /// A value of -1 leaves slot 0 open to any resource.
    /// </summary>
    public int targetResourceId = -1;
    public bool isCollapsed;

    /// <summary>
    /// Every slot starts as the empty stack; a slot count of zero gives an inventory that can hold
    /// nothing.
    /// </summary>
    public Inventory(int slotCount)
    {
        resources = new ResourceStack[slotCount];
        for (int i = 0; i < slotCount; i++)
            resources[i] = ResourceStack.emptyStack;
    }

    public int slotMax => resources.Length;

    /// <summary>
    /// Sums amounts across all non-empty stacks regardless of id, so 3 iron and 5 copper give 8.
    /// </summary>
    public int Count
    {
        get
        {
            int total = 0;
            foreach (ResourceStack stack in resources)
            {
                if (!stack.isEmpty)
                    total += stack.amount;
            }
            return total;
        }
    }

    /// <summary>
    /// Non-empty stacks come back in slot order; with take set, each returned slot is reset to
    /// empty.
    /// </summary>
    public List<ResourceStack> GetAllResources(bool take)
    {
        List<ResourceStack> all = new List<ResourceStack>();
        for (int i = 0; i < resources.Length; i++)
        {
            if (resources[i].isEmpty)
                continue;
            all.Add(resources[i]);
            if (take)
                resources[i] = ResourceStack.emptyStack;
        }
        return all;
    }

    public void SetTargetResourceType(int resId)
    {
        targetResourceId = resId;
    }

    /// <summary>
    /// Totals across every matching stack, so two stacks of 3 satisfy an amount of 5.
    /// </summary>
    public bool Contains(int resId, int amount = 1)
    {
        int total = 0;
        foreach (ResourceStack stack in resources)
        {
            if (!stack.isEmpty && stack.resourceId == resId)
                total += stack.amount;
        }
        return total >= amount;
    }

    /// <summary>
    /// Finds the first matching slot from startSlot (a negative value counts as 0) up to slotLimit
    /// (a negative value means the whole array); slot is -1 on a miss.
    /// </summary>
    public bool Contains(int resId, out int slot, int startSlot = 0, int slotLimit = -1)
    {
        int end = slotLimit < 0 ? resources.Length : Math.Min(slotLimit, resources.Length);
        for (slot = Math.Max(startSlot, 0); slot < end; slot++)
        {
            if (!resources[slot].isEmpty && resources[slot].resourceId == resId)
                return true;
        }
        slot = -1;
        return false;
    }

    /// <summary>
    /// Counts room without changing anything: each allowed empty slot adds a full cap and each
    /// matching stack adds its headroom. Example: with cap 10, a stack of 7 and one empty slot give
    /// room 13, so a request of 20 returns 13. Zero room or a non-positive count returns -1.
    /// </summary>
    public int CanAddResourceOrQuantity(int resId, int count, int startSlot = -1)
    {
        int cap = ResourceInfo.GetInfo(resId).maxItemStack;
        int room = 0;
        // A cap of zero or less skips the scan, so such a resource never fits.
        for (int i = Math.Max(startSlot, 0); i < resources.Length && cap > 0; i++)
        {
            if (resources[i].isEmpty)
            {
                if (CanHold(i, resId))
                    room += cap;
            }
            else if (resources[i].resourceId == resId)
            {
                room += cap - resources[i].amount;
            }
        }
        int fits = Math.Min(count, room);
        return fits > 0 ? fits : -1;
    }

    /// <summary>
    /// Returns the amount placed and reports the rest in remainder; negative counts act as zero.
    /// Example: with cap 10, a stack of 8 and then one empty slot, adding 15 puts 2 and then 10,
    /// returning 12 with remainder 3.
    /// </summary>
    public int TryAddResourceOrQuantity(int resId, int count, out int remainder, int startSlot = -1)
    {
        int cap = ResourceInfo.GetInfo(resId).maxItemStack;
        int left = Math.Max(count, 0);
        int first = Math.Max(startSlot, 0);
        for (int i = first; i < resources.Length && left > 0; i++)
        {
            if (!resources[i].isEmpty && resources[i].resourceId == resId && resources[i].amount < cap)
            {
                int put = Math.Min(left, cap - resources[i].amount);
                resources[i].amount += put;
                left -= put;
            }
        }
        // This empty-slot pass runs second, so partial stacks are filled before any new stack is
        // started.
        for (int i = first; i < resources.Length && left > 0 && cap > 0; i++)
        {
            if (resources[i].isEmpty && CanHold(i, resId))
            {
                int put = Math.Min(left, cap);
                resources[i] = new ResourceStack(resId, put);
                left -= put;
            }
        }
        remainder = left;
        return Math.Max(count, 0) - left;
    }

    /// <summary>
    /// All-or-nothing: the total is checked first, so nothing is removed unless the whole count is
    /// present.
    /// </summary>
    public bool TryRemoveResourceOrQuantity(int resId, int count, out ResourceStack removed)
    {
        if (count <= 0 || !Contains(resId, count))
        {
            removed = ResourceStack.emptyStack;
            return false;
        }
        int left = count;
        // Draining from the back leaves earlier slots intact, and each emptied stack is reset to
        // the empty stack.
        for (int i = resources.Length - 1; i >= 0 && left > 0; i--)
        {
            if (!resources[i].isEmpty && resources[i].resourceId == resId)
            {
                int take = Math.Min(left, resources[i].amount);
                resources[i].amount -= take;
                left -= take;
                if (resources[i].amount == 0)
                    resources[i] = ResourceStack.emptyStack;
            }
        }
        // removed reports the requested count as one stack.
        removed = new ResourceStack(resId, count);
        return true;
    }

    /// <summary>
    /// Delegates to the wrapper with directionIn inverted, so directionIn true here subtracts count
    /// from this inventory's slot.
    /// </summary>
    public bool TransferResources(InventoryWrapper target, int count, int slot, bool directionIn, List<NetworkInventorySlot> changeOutput = null)
    {
        return target.TransferResources(this, count, slot, !directionIn, changeOutput);
    }

    public void ResetCollapsedState()
    {
        isCollapsed = false;
    }

    /// <summary>
    /// For each stack whose tags contain every bit of filter, pulls later stacks of the same id
    /// into it up to the cap. A zero filter matches every resource. Example: with cap 10, stacks of
    /// 6, 3 and 5 become 10, empty and 4.
    /// </summary>
    public void CollapseInventory(CommandMachine.ResourceFilterType filter)
    {
        for (int i = 0; i < resources.Length; i++)
        {
            if (resources[i].isEmpty || (GameData.GetResourceTags(resources[i].resourceId) & filter) != filter)
                continue;
            int cap = ResourceInfo.GetInfo(resources[i].resourceId).maxItemStack;
            for (int j = i + 1; j < resources.Length && resources[i].amount < cap; j++)
            {
                if (resources[j].isEmpty || resources[j].resourceId != resources[i].resourceId)
                    continue;
                int moved = Math.Min(cap - resources[i].amount, resources[j].amount);
                resources[i].amount += moved;
                resources[j].amount -= moved;
                if (resources[j].amount == 0)
                    resources[j] = ResourceStack.emptyStack;
            }
        }
        isCollapsed = true;
    }

    /// <summary>
    /// Only slot 0 is restricted, and only while a target id is set.
    /// </summary>
    private bool CanHold(int slot, int resId)
    {
        return slot != 0 || targetResourceId < 0 || targetResourceId == resId;
    }
}
