/*
 * Wraps a memory tree's machine reference and works on that machine's first inventory.
 * MemoryStorage reports the inventory length as the slot limit and resizes the inventory to a
 * target length without dropping an occupied slot. CalculateStorage prices the extra slots needed
 * to go from the current limit to a target limit.
 */
using System;

public struct MemoryCell
{
    public const int START_STORAGE_LIMIT = 4;

    public struct MemoryStorage
    {
        public GenericMachineInstanceRef machine;

        public int limit => machine.isValid ? machine.GetInventory(0).resources.Length : 0;

        public void Client_SetMemory(int targetLimit, MemoryCell cell)
        {
            // Invalid machines and targets below 1 leave the inventory unchanged.
            if (!machine.isValid || targetLimit < 1)
                return;
            Inventory inventory = machine.GetInventory(0);
            int lastUsed = -1;
            for (int i = 0; i < inventory.resources.Length; i++)
            {
                if (!inventory.resources[i].isEmpty)
                    lastUsed = i;
            }
            // Example: a target of 2 with the last stack in slot 4 gives length 5, so shrinking
            // never cuts off a filled slot; a target of 6 on a 4-slot inventory adds two empty
            // stacks.
            int newLength = Math.Max(targetLimit, lastUsed + 1);
            ResourceStack[] resized = new ResourceStack[newLength];
            for (int i = 0; i < newLength; i++)
                resized[i] = i < inventory.resources.Length ? inventory.resources[i] : ResourceStack.emptyStack;
            inventory.resources = resized;
        }

        public void SetMemory(string owner, int targetLimit)
        {
            Client_SetMemory(targetLimit, new MemoryCell { machine = machine });
        }
    }

    public static MachineTypeEnum machineType => MachineTypeEnum.MemoryTree;

    public GenericMachineInstanceRef machine;

    public MemoryStorage storage => new MemoryStorage { machine = machine };

    public ResourceStack CalculateStorage(int targetLimit)
    {
        int extraSlots = targetLimit - storage.limit;
        // The stack is built from ResearchCoreConfig.Cost and the number of missing slots. For
        // example, a limit of 4 and a target of 7 gives 3; a target at or below the limit costs
        // nothing.
        return extraSlots > 0 ? new ResourceStack(ResearchCoreConfig.Cost, extraSlots) : ResourceStack.emptyStack;
    }

    public static explicit operator MemoryCell(GenericMachineInstanceRef machine)
    {
        return new MemoryCell { machine = machine };
    }
}
