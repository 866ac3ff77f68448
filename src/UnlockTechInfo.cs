/*
 * Applies a tech unlock on clients by finding the unlock with a matching id in game data and
 * passing it to the tech tree.
 */
using System;
using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class UnlockTechInfo : NetworkActionInfo
{
	public int unlockID;

	public bool drawPower;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		if (ProgressionManager.Instance != null)
		{
			ProgressionManager.Instance.Data.TechTree.UnlockTech(GameData.instance?.unlocks.AllContainedSOs.Find(u => u.UniqueId == unlockID));
		}
	}
}
