using UnityEngine;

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
}
