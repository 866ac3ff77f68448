/*
 * Host handling for a production terminal upgrade. It checks the player, machine type and
 * permission, and requires exactly the next tier. It then confirms every resource cost is
 * affordable, charges the costs and sets the new tier.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class UpgradeProductionTerminalAction : NetworkAction
{
	public UpgradeProductionTerminalInfo info;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return info;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(info.machineId);
		NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
		if (player == null || !machine.isValid || machine.machineType != MachineTypeEnum.ProductionTerminal || !sender.identity.Server_HasPermissionsToInteractWith(machine))
		{
			return false;
		}
		ProductionTerminalDefinition definition = (ProductionTerminalDefinition)machine.GetBuilderInfo();
		ref ProductionTerminalInstance terminal = ref machine.Get<ProductionTerminalInstance>();
		// unlockLevel must be exactly one above myTierNum and must index tierChanges at
		// unlockLevel - 1; a terminal at tier 2 may only request 3, which reads tierChanges[2].
		if (info.unlockLevel != terminal.myTierNum + 1 || definition.tierChanges == null || info.unlockLevel - 1 >= definition.tierChanges.Count)
		{
			return false;
		}
		// A null resourcesRequired counts as no costs.
		ProductionTerminalDefinition.ResourceRequirementData[] required = definition.tierChanges[info.unlockLevel - 1].resourcesRequired ?? new ProductionTerminalDefinition.ResourceRequirementData[0];
		// The first pass only peeks, so nothing is removed unless every positive requirement is
		// present; a null resource type rejects the upgrade.
		foreach (ProductionTerminalDefinition.ResourceRequirementData requirement in required)
		{
			if (requirement.quantity > 0 && (requirement.resType == null || !player.serverInventory.TryRemoveResourceOrQuantity(requirement.resType.UniqueId, requirement.quantity, peekOnly: true)))
			{
				return false;
			}
		}
		// The second pass removes the same quantities the peek pass already checked.
		foreach (ProductionTerminalDefinition.ResourceRequirementData requirement in required)
		{
			if (requirement.quantity > 0)
			{
				player.serverInventory.TryRemoveResourceOrQuantity(requirement.resType.UniqueId, requirement.quantity);
			}
		}
		UpgradeProductionTerminalInfo.SetTier(ref terminal, definition, info.unlockLevel);
		ActionProcessed = true;
		return true;
	}
}
