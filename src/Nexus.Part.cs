/*
 * Extends the nexus machine struct and its definition with inventory access, capture and loot
 * effects, fast-travel targets, team spawning and game filters. Instance methods work from the
 * struct's grid info and definition. NexusDefinition walks its machineList up to curCount to find
 * spawns and build id-keyed snapshots. Because NexusInstance is a struct, the values returned by
 * instances, lootNexuses and teamNexuses, and the one stored on a player, are copies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial struct NexusInstance
{
	/// <summary>
	/// With a single inventory, input and output are the same object; with none, both are an empty
	/// Inventory(0). With three, input is index 0 and output is index 2.
	/// </summary>
	public void GetInventories(out Inventory input, out Inventory output)
	{
		Inventory[] inventories = commonInfo.resourceInventories;
		input = inventories.Length > 0 ? inventories[0] : new Inventory(0);
		output = inventories.Length > 1 ? inventories[inventories.Length - 1] : input;
	}

	public void RpcPointsSpawned()
	{
		// Map markers are rebuilt even without points; the loot sound plays only when points
		// exist.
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

	/// <summary>
	/// Resolves the id instead of acting on this instance, and does nothing unless it is a valid
	/// nexus.
	/// </summary>
	public void RpcSendLootableBackToArena(uint machineId)
	{
		GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineId);
		if (machine.isValid && machine.machineType == MachineTypeEnum.Nexus)
			machine.Get<NexusInstance>().RpcPointsSpawned();
	}

	public Bounds ToBounds()
	{
		InstanceAABB aabb = gridInfo.GetBounds();
		// Bounds takes a centre and a size, so the size is max minus min.
		return new Bounds(aabb.center, aabb.max - aabb.min);
	}

	public void PlayInteractSound()
	{
		AudioManager.TryPlayOneShot(myDef.Audio.PointScored, gridInfo.GetBounds().center);
	}

	public Vector3 Position => gridInfo.originGridCoord;

	/// <summary>
	/// Falls back to a new MultiplayerGameState when this nexus is not in the current game, so it
	/// never returns null.
	/// </summary>
	public MultiplayerGameState MyActiveGame => MultiplayerGameState.instance != null && MultiplayerGameState.instance.IsNexusInGame(ref this) ? MultiplayerGameState.instance : new MultiplayerGameState();

	public bool CanEditNexusName(Mirror.NetworkIdentity player)
	{
		return player != null && CanChangeTeams();
	}

	/// <summary>
	/// Returns the first player whose current nexus id matches this one, or null. It builds
	/// PlayerCache on every read.
	/// </summary>
	public NetworkedPlayer Owner
	{
		get
		{
			uint id = commonInfo.myMachineId;
			return NetworkingManager.Singleton.PlayerCache.Values.FirstOrDefault(p => p.currentNexusInstance.commonInfo.myMachineId == id);
		}
	}

	/// <summary>
	/// Leaves out this nexus itself, inactive slots and any nexus not visible for fast travel.
	/// </summary>
	public List<MachineInstanceRef<NexusInstance>> GetTeleportTargets()
	{
		var targets = new List<MachineInstanceRef<NexusInstance>>();
		MachineInstanceList<NexusInstance, NexusDefinition> list = myDef.machineList;
		for (int i = 0; i < list.curCount; i++)
		{
			if (list.IsActive[i] && list.myArray[i].commonInfo.myMachineId != commonInfo.myMachineId && list.myArray[i].IsVisibleForFastTravel())
				targets.Add(new MachineInstanceRef<NexusInstance>(list, i));
		}
		return targets;
	}

	/// <summary>
	/// Sets the team through a network action, then tries to create the game locally; onCreated
	/// runs only when creation succeeds.
	/// </summary>
	public void SvCreateGameSessionRequest(MultiplayerGameData match, MachineInstanceRef<NexusInstance> nexus, EMultiplayerTeam team, System.Action onCreated)
	{
		nexus.Get().NetworkAction_SetTeam(team);
		if (MultiplayerGameState.instance.Local_TryCreateGame(match.UniqueId, out _))
			onCreated();
	}
}

public partial class NexusDefinition
{
	public void ScheduleUpdate()
	{
		if (machineList != null)
			machineList.needsToRebuildMapMarkers = true;
	}

	public struct TargetPlayer
	{
		public uint ownerNetId;
		public PlatformUserId playerId;
	}

	public static NexusDefinition main => MachineManager.Instance != null ? MachineManager.Instance.DefinitionCast<NexusDefinition>() : null;

	/// <summary>
	/// Uses the first nexus in list order that has the player's team and a nonzero id. It moves
	/// Player.instance for the local player and the networked transform otherwise, then records a
	/// copy of the nexus and marks the player as inside the home base.
	/// </summary>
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

	/// <summary>
	/// Builds a new dictionary on each read and includes only active slots.
	/// </summary>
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

	/// <summary>
	/// Team_1 through Team_4 inclusive, by enum order.
	/// </summary>
	public NexusInstance[] teamNexuses => instances.Values.Where(n => n.isUsedForGames && n.team >= EMultiplayerTeam.Team_1 && n.team <= EMultiplayerTeam.Team_4).ToArray();
}
