/*
 * Sorts one machine inventory on clients. Stacks of each resource are merged up to that resource's
 * stack limit. They are then ordered with the inventory's target resource first and then by
 * resource id, and written back with empty stacks as padding.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class SortInventoryInfo : NetworkActionInfo
{
	public uint machineID;

	public int inventoryIndex;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineID);
		if (!machine.isValid || inventoryIndex < 0 || inventoryIndex >= machine.GetInventoriesList().Length)
		{
			return;
		}
		Sort(machine.GetInventory(inventoryIndex));
		machine.instListRef.RefreshInventoryState(machine.instIndex);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Sort(Inventory inventory)
	{
		List<ResourceStack> stacks = new List<ResourceStack>();
		foreach (ResourceStack stack in inventory.resources)
		{
			if (stack.isEmpty)
			{
				continue;
			}
			// A stack limit of zero or less counts as unlimited.
			int cap = ResourceInfo.GetInfo(stack.resourceId).maxItemStack;
			if (cap <= 0)
			{
				cap = int.MaxValue;
			}
			int left = stack.amount;
			// Earlier stacks of the same resource are topped up first; with a limit of 50, stacks
			// of 30 then 40 become 50 and a new stack of 20.
			for (int i = 0; i < stacks.Count && left > 0; i++)
			{
				if (stacks[i].resourceId != stack.resourceId || stacks[i].amount >= cap)
				{
					continue;
				}
				int moved = Math.Min(cap - stacks[i].amount, left);
				stacks[i] = new ResourceStack(stack.resourceId, stacks[i].amount + moved);
				left -= moved;
			}
			while (left > 0)
			{
				int put = Math.Min(cap, left);
				stacks.Add(new ResourceStack(stack.resourceId, put));
				left -= put;
			}
		}
		int target = inventory.targetResourceId;
		stacks.Sort((a, b) =>
		{
			// Target-resource stacks rank 0 and others 1, so target stacks sort first; ties go by
			// ascending resource id, then by larger amount first.
			int byTarget = (a.resourceId == target ? 0 : 1).CompareTo(b.resourceId == target ? 0 : 1);
			if (byTarget != 0)
			{
				return byTarget;
			}
			return a.resourceId != b.resourceId ? a.resourceId.CompareTo(b.resourceId) : b.amount.CompareTo(a.amount);
		});
		// When a target is set but no target stack leads, an empty stack is inserted at index 0,
		// so slot 0 stays empty.
		if (target >= 0 && (stacks.Count == 0 || stacks[0].resourceId != target))
		{
			stacks.Insert(0, ResourceStack.emptyStack);
		}
		for (int i = 0; i < inventory.resources.Length; i++)
		{
			inventory.resources[i] = i < stacks.Count ? stacks[i] : ResourceStack.emptyStack;
		}
	}
}
