/*
 * Moves all resources from the listed machines into a player's server inventory; it runs on
 * clients for the sender's player and from the host action.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class TakeAllInfo : NetworkActionInfo
{
	public uint[] machineIDs;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		TakeAll(NetworkLibrary.GetPlayer(senderNetId));
		ActionProcessed = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int TakeAll(NetworkedPlayer player)
	{
		// Returns 0 and moves nothing when the player, its server inventory or the id list is
		// missing.
		if (player == null || player.serverInventory == null || machineIDs == null)
		{
			return 0;
		}
		int taken = 0;
		foreach (uint machineID in machineIDs)
		{
			GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineID);
			if (!machine.isValid)
			{
				continue;
			}
			foreach (Inventory inventory in machine.GetInventoriesList())
			{
				for (int i = 0; i < inventory.resources.Length; i++)
				{
					ResourceStack stack = inventory.resources[i];
					if (stack.isEmpty)
					{
						continue;
					}
					// Each slot keeps what could not be added as its remainder, or becomes empty;
					// the count returned by each add is summed into the result.
					taken += player.serverInventory.TryAddResourceOrQuantity(stack.resourceId, stack.amount, out int remainder);
					inventory.resources[i] = remainder > 0 ? new ResourceStack(stack.resourceId, remainder) : ResourceStack.emptyStack;
				}
			}
			machine.instListRef.RefreshInventoryState(machine.instIndex);
		}
		return taken;
	}
}
