/*
 * Host validation for an inventory sort: the sender must have permission to interact with the
 * machine, and inventoryIndex must fall inside its inventories list. This method only validates;
 * it does not sort.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class SortInventoryAction : NetworkAction
{
	public SortInventoryInfo info;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return info;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(info.machineID);
		if (!sender.identity.Server_HasPermissionsToInteractWith(machine))
		{
			return false;
		}
		return info.inventoryIndex >= 0 && info.inventoryIndex < machine.GetInventoriesList().Length;
	}
}
