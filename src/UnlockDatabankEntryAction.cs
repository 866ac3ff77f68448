/*
 * Host validation for unlocking a databank entry. It is accepted only when game data and the
 * progression manager exist, the id matches a known entry, and the entry is not already unlocked,
 * so repeats are rejected.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class UnlockDatabankEntryAction : NetworkAction
{
	public UnlockDatabankEntryInfo info;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return info;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		if (GameData.instance == null || ProgressionManager.Instance == null || !GameData.instance.databankEntries.AllContainedSOs.Exists(entry => entry.UniqueId == info.databankEntryID))
		{
			return false;
		}
		return !ProgressionManager.Instance.Data.UnlockedDatabankEntries.Contains(info.databankEntryID);
	}
}
