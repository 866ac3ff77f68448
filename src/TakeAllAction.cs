/*
 * Host validation for taking everything from a list of machines. The sender needs a player
 * component, a non-empty id list and permission for every machine. Only then does the host perform
 * the take and mark it processed.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class TakeAllAction : NetworkAction
{
	public TakeAllInfo info;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return info;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
		if (player == null || info.machineIDs == null || info.machineIDs.Length == 0)
		{
			return false;
		}
		// One machine without permission rejects the whole request before anything is moved.
		foreach (uint machineID in info.machineIDs)
		{
			GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineID);
			if (!sender.identity.Server_HasPermissionsToInteractWith(machine))
			{
				return false;
			}
		}
		info.TakeAll(player);
		ActionProcessed = true;
		return true;
	}
}
