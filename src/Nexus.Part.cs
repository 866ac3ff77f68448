using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial struct NexusInstance
{
	public Bounds ToBounds()
	{
		InstanceAABB aabb = gridInfo.GetBounds();
		return new Bounds(aabb.center, aabb.max - aabb.min);
	}

	public void PlayInteractSound()
	{
		AudioManager.TryPlayOneShot(myDef.Audio.PointScored, gridInfo.GetBounds().center);
	}
}

public partial class NexusDefinition
{
	public struct TargetPlayer
	{
		public uint ownerNetId;
		public PlatformUserId playerId;
	}

	public static NexusDefinition main => MachineManager.Instance != null ? MachineManager.Instance.DefinitionCast<NexusDefinition>() : null;

	public void SpawnPlayer(TargetPlayer target)
	{
		NetworkedPlayer player = NetworkLibrary.GetPlayer(target.ownerNetId);
		if (player == null || machineList == null)
			return;
		for (int i = 0; i < machineList.curCount; i++)
		{
			ref NexusInstance nexus = ref machineList.myArray[i];
			if (nexus.team != player.TeamAssignment || nexus.commonInfo.myMachineId == 0)
				continue;
			nexus.GetSpawn(out Vector3 position, out Quaternion rotation);
			Transform body = player.isLocalPlayer && Player.instance != null ? Player.instance.transform : player.transform;
			body.SetPositionAndRotation(position, rotation);
			player.currentNexusInstance = nexus;
			player.insideHomebase = true;
			return;
		}
	}

	public Dictionary<uint, NexusInstance> instances
	{
		get
		{
			var result = new Dictionary<uint, NexusInstance>();
			if (machineList == null)
				return result;

			for (int i = 0; i < machineList.curCount; i++)
			{
				if (machineList.IsActive[i])
					result[machineList.myArray[i].commonInfo.myMachineId] = machineList.myArray[i];
			}

			return result;
		}
	}

	public NexusInstance[] lootNexuses => instances.Values.Where(n => n.isUsedForGames && n.team == EMultiplayerTeam.Loot).ToArray();

	public NexusInstance[] teamNexuses => instances.Values.Where(n => n.isUsedForGames && n.team >= EMultiplayerTeam.Team_1 && n.team <= EMultiplayerTeam.Team_4).ToArray();
}
