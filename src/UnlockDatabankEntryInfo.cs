/*
 * Adds the entry id to the unlocked databank entries on clients, and does nothing when no
 * progression manager exists.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class UnlockDatabankEntryInfo : NetworkActionInfo
{
	public int databankEntryID;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		if (ProgressionManager.Instance != null)
		{
			ProgressionManager.Instance.Data.UnlockedDatabankEntries.Add(databankEntryID);
		}
	}
}
