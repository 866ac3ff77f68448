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
