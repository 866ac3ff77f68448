/*
 * Host handling for a tech unlock. The unlock, found by id, must not already be unlocked and must
 * have its prerequisites met. When drawPower is set and there is a cost, the sender pays first.
 * Only then is the tech unlocked and marked processed.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class UnlockTechAction : NetworkAction
{
	public UnlockTechInfo info;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return info;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		Unlock unlock = GameData.instance?.unlocks.AllContainedSOs.Find(u => u.UniqueId == info.unlockID);
		if (unlock == null || ProgressionManager.Instance == null)
		{
			return false;
		}
		TechTreeState techTree = ProgressionManager.Instance.Data.TechTree;
		if (techTree.IsUnlocked(unlock) || !techTree.ArePrerequisitesUnlocked(unlock))
		{
			return false;
		}
		// Payment happens before UnlockTech, so a failed removal leaves the tree unchanged; a zero
		// cost skips the charge.
		if (info.drawPower && unlock.unlockCost > 0)
		{
			NetworkedPlayer player = sender.identity != null ? sender.identity.GetComponent<NetworkedPlayer>() : null;
			if (player == null || unlock.resourceType == null || !player.serverInventory.TryRemoveResourceOrQuantity(unlock.resourceType.UniqueId, unlock.unlockCost))
			{
				return false;
			}
		}
		techTree.UnlockTech(unlock);
		ActionProcessed = true;
		return true;
	}
}
