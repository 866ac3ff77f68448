using UnityEngine;

public partial struct NexusInstance
{
	public void GetInventories(out Inventory input, out Inventory output)
	{
		Inventory[] inventories = commonInfo.resourceInventories;
		input = inventories.Length > 0 ? inventories[0] : new Inventory(0);
		output = inventories.Length > 1 ? inventories[inventories.Length - 1] : input;
	}

	public void RpcPointsSpawned()
	{
		myDef.ScheduleUpdate();
		if (_hasPoints)
			AudioManager.TryPlayOneShot(myDef.Audio.LootSpawn, gridInfo.originGridCoord);
	}

	public void RpcPlayNexusCaptureEffects(EMultiplayerTeam team, bool playPointScored)
	{
		ParticleSpawner.SpawnParticles(myDef.GetDisplayNameForTeam(team), gridInfo.originGridCoord);
		if (playPointScored)
			AudioManager.TryPlayOneShot(myDef.Audio.PointScored, gridInfo.originGridCoord);
	}

	public void RpcSendLootableBackToArena(uint machineId)
	{
		GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineId);
		if (machine.isValid && machine.machineType == MachineTypeEnum.Nexus)
			machine.Get<NexusInstance>().RpcPointsSpawned();
	}
}

public partial class NexusDefinition
{
	public void ScheduleUpdate()
	{
		if (machineList != null)
			machineList.needsToRebuildMapMarkers = true;
	}
}
