/*
 * Holds the state of one nexus: its team, name, points timer, loot capture and teleport charge,
 * along with the definition type that holds its audio, team visuals and save format. Edits go
 * through SetTeam, SetIsUsedForGames and SetDisplayName, which refuse locked cases, run
 * ValidateTeam and schedule a definition update, and the NetworkAction_ methods pack the same
 * requests into SetNexusTeamAction messages. SimUpdate counts the points timer down on every side
 * but respawns points only on the server. The definition's streamed visuals advance looting and
 * flip the team when a capture completes, and only five fields are saved or loaded.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine.Rendering;

public partial struct NexusInstance : IMachineInstance<NexusInstance, NexusDefinition>
{
	public const string ERROR_SET_TEAM_DURING_GAME = "Nexus locked during an active game";
	public const string ERROR_CHANGE_PROTECTED = "Cannot change protected Nexuses";

	public GridInfo gridInfo;
	public PowerInfo powerInfo;
	public CommonMachineInfo commonInfo;
	public NexusDefinition _myDef;

	public EMultiplayerTeam team;
	public string displayName;
	public int questIdToHide;
	public bool isUsedForGames;
	public bool freeTeleports;

	/// <summary>
	/// Points state: _pointsTimer counts down to a respawn, and _pointsRefillDuration holds the
	/// delay last given to RemovePoints.
	/// </summary>
	public bool _hasPoints;
	public float _pointsTimer;
	public float _pointsRefillDuration;

	/// <summary>
	/// Looting state advanced by NexusDefinition.UpdateStreamedVisuals; when _lootProgress reaches
	/// three seconds the nexus switches to _currentlyLootingTeam.
	/// </summary>
	public bool _currentlyLooting;
	public int queuedCaptureEffect;
	public EMultiplayerTeam _currentlyLootingTeam;
	public float _lootProgress;

	public NexusDefinition myDef 
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => _myDef;
		[MethodImpl(MethodImplOptions.NoInlining)]
		set => _myDef = value;
	}

	public FunctionContainerForMachineInstance<NexusInstance> funcStruct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => myDef.funcContainer;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref NexusInstance inst)
	{
		return ref inst.commonInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref NexusInstance inst)
	{
		return ref inst.gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref NexusInstance inst)
	{
		return ref inst.powerInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public GridInfo GetMyGridInfo()
	{
		return gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetMyGridInfo(GridInfo newGridInfo)
	{
		this.gridInfo = newGridInfo;
	}

	public int numInventories
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => commonInfo.resourceInventories.Length;
	}

	public float curEfficiency
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => 1f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGameObjReference(GameObject obj)
	{
		myDef.ScheduleUpdate();
	}

	public float NormalisedPointsTimer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => _pointsTimer / _pointsRefillDuration;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in NexusInstance src)
	{
		gridInfo = src.gridInfo;
		powerInfo = src.powerInfo;
		commonInfo = src.commonInfo;
		_myDef = src._myDef;
		team = src.team;
		displayName = src.displayName;
		questIdToHide = src.questIdToHide;
		isUsedForGames = src.isUsedForGames;
		freeTeleports = src.freeTeleports;
		_hasPoints = src._hasPoints;
		_pointsTimer = src._pointsTimer;
		_pointsRefillDuration = src._pointsRefillDuration;
		_currentlyLooting = src._currentlyLooting;
		queuedCaptureEffect = src.queuedCaptureEffect;
		_currentlyLootingTeam = src._currentlyLootingTeam;
		_lootProgress = src._lootProgress;
		commonInfo.myMachineId = src.commonInfo.myMachineId;
		commonInfo.myGameObject = src.commonInfo.myGameObject;
		gridInfo.isActive = src.gridInfo.isActive;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IMachineInstance<NexusInstance>.CopyFrom(in NexusInstance src)
	{
		CopyFrom(in src);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		// Fires only when the timer crosses from positive to zero or below. Example: timer 0.1 and
		// dt 0.2 go to −0.1 and points spawn. SpawnPointsNow sets the timer to 0, the next tick
		// takes it below 0 without firing, and later ticks skip it.
		if (_pointsTimer >= 0f)
		{
			bool wasntZero = _pointsTimer > 0f;
			_pointsTimer -= dt;

			if (NetworkServer.active)
			{
				if (wasntZero && _pointsTimer <= 0f)
				{
					SpawnPointsNow(true);
					RpcSendLootableBackToArena(commonInfo.myMachineId);
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsVisibleForFastTravel()
	{
		// A quest id of 0 or below, which includes the −1 set by SetQuestToHide(null), skips the
		// quest lookup; an unknown quest id also skips it.
		if (questIdToHide > 0)
		{
			PlayerQuestSystem.Instance.QuestDictionary.TryGetValue(questIdToHide, out QuestData questData);

			if (questData != null)
			{
				if (questData.Status is EQuestStatus.NOT_STARTED or EQuestStatus.PROGRESS)
					return false;
			}
		}

		// Even with no quest blocking, the nexus stays hidden while the game state returns a hide
		// quest for its team.
		return GameState.GetNexusHideQuest(team) == null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsVisibleForLaserGames()
	{
		return isUsedForGames;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanSetUsedForGames()
	{
		return commonInfo.Owned && !commonInfo.IsProtected;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanChangeTeams()
	{
		return commonInfo.Owned && !commonInfo.IsProtected;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetQuestToHide(QuestData questData)
	{
		questIdToHide = questData != null ? questData.UniqueId : -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetNoTeleportChargeRequired()
	{
		freeTeleports = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetIsUsedForGames(bool isUsedForGames)
	{
		// Returning early on no change avoids the log, the team check and a scheduled update.
		if (this.isUsedForGames == isUsedForGames)
			return;

		Debug.Log("Nexus in use");
		this.isUsedForGames = isUsedForGames;
		ValidateTeam();
		myDef.ScheduleUpdate();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetDisplayName(string displayName)
	{
		this.displayName = displayName;
		myDef.ScheduleUpdate();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsTeamNexus()
	{
		return team != EMultiplayerTeam.RandomTeam;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetTeam(EMultiplayerTeam team)
	{
		// Protected nexuses and running games refuse the change and notify the owner; the team is
		// only written when both checks pass.
		if (commonInfo.IsProtected)
		{
			NotificationManager.ServerSingleton.PlayerDoesntHavePermssionNotification(Owner, ERROR_CHANGE_PROTECTED);
			return;
		}

		if (MultiplayerGameState.instance?.IsInGame == true)
		{
			NotificationManager.ServerSingleton.PlayerDoesntHavePermssionNotification(Owner, ERROR_SET_TEAM_DURING_GAME);
			return;
		}

		this.team = team;
		ValidateTeam();
		myDef.ScheduleUpdate();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ValidateTeam()
	{
		// When the nexus is in games use or on RandomTeam, each active icon post that targets this
		// nexus is told to toggle its target.
		if (isUsedForGames || !IsTeamNexus())
		{
			for (int i = 0; i < LogicMachineList.currentlyActiveList.Count; ++i)
			{
				LogicMachineInstance logicMachineAll = LogicMachineList.currentlyActiveList[i];

				if (logicMachineAll is IconPostMachineInstance iconMachine &&
				    iconMachine.LogicTarget.instanceId == commonInfo.myMachineId)
				{
					iconMachine.CommandTargetToToggle();
				}
			}
		}

		myDef.ScheduleUpdate();
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RemovePoints(float respawnDelay)
	{
		// A delay of zero or less leaves points available at once; otherwise _pointsTimer starts
		// at the delay for SimUpdate to count down.
		_pointsRefillDuration = respawnDelay;
		_hasPoints = _pointsRefillDuration <= 0f;
		_pointsTimer = _pointsRefillDuration;
		RpcPointsSpawned();
		myDef.ScheduleUpdate();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SpawnPointsNow(bool isGameStart)
	{
		_hasPoints = true;
		_pointsTimer = 0f;
		_pointsRefillDuration = 0f;
		
		// bit weird to just slot this in here, but the nexus instance methods look like the best place to put this
		if (isGameStart)
		{
			myDef.ScheduleUpdate();
			// _currentlyLooting is used for lootable nexuses in the practice arena - we don't need to instantiate the particles etc when loot is present
			if (!_currentlyLooting)
				NetworkServer.SendToAll(new InstantiateParticleEffectMessage(ParticleEffectType.TeamCapture_Game, commonInfo.myMachineId, gridInfo.rotation));
			RpcPlayNexusCaptureEffects(team, false);
		}
		else
		{
			RpcPointsSpawned();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetTeleportChargeCost()
	{
		if (freeTeleports)
			return 0f;

		return myDef.teleportEnergyCost;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetAvailableCharge()
	{
		// Free teleports report a charge of 1. Otherwise the charge is the sum of ENERGY_CHARGE ×
		// amount over input slots, e.g. 3 cells of 0.5 plus 2 of 1 give 3.5; resources without
		// that property add nothing.
		if (freeTeleports)
			return 1f;

		GetInventories(out Inventory input, out _);
		ResourceStack[] available = input.resources;
		float availableCharge = 0f;

		for (int i = 0; i < available.Length; i++)
		{
			ResourceInfo resData = ResourceInfo.GetInfo(available[i].resourceId);
			if (resData.TryGetPropertyParsed(ResourceProps.ENERGY_CHARGE, out float charge))
			{
				availableCharge += charge * available[i].amount;
			}
		}

		return availableCharge;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanTeleportFromHere()
	{
		if (freeTeleports)
			return true;

		return GetAvailableCharge() >= myDef.teleportEnergyCost;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryUseTeleportCharge()
	{
		if (!CanTeleportFromHere())
			return false;

		GetInventories(out Inventory input, out _);
		ResourceStack[] available = input.resources;

		// Whole items are removed one at a time from the first charged slots until the cost is
		// covered, so the last item can overshoot. Example: cost 1 and charge 0.4 take three
		// items, leaving −0.2.
		float chargeToRemove = myDef.teleportEnergyCost;
		for (int i = 0; i < available.Length; i++)
		{
			ref ResourceStack stack = ref available[i];

			ResourceInfo resData = ResourceInfo.GetInfo(stack.resourceId);
			if (resData.TryGetPropertyParsed(ResourceProps.ENERGY_CHARGE, out float charge))
			{
				while (stack.amount > 0)
				{
					--stack.amount;
					chargeToRemove -= charge;

					if (chargeToRemove <= 0f)
						break;
				}
			}

			if (chargeToRemove <= 0f)
				break;
		}

		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetSpawn(out Vector3 position, out Quaternion rotation)
	{
		MachineManager manager = myDef.manager;
		// The origin grid coordinate is turned into world space by the manager's transform, and
		// only the yaw of the placement rotation is kept so the spawn stays upright.
		position = manager.transform.TransformPoint(gridInfo.originGridCoord.x, gridInfo.originGridCoord.y, gridInfo.originGridCoord.z);
		Quaternion gridQuat = CustomPlacementPatternElement.GetBaseRotation(gridInfo.rotation, new GenericMachineInstanceRef(this).GetInstance().transform.rotation.eulerAngles);
		rotation = Quaternion.Euler(0f, gridQuat.eulerAngles.y, 0f);
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public SetNexusTeamInfo GetInfo(ENexusActionType nexusActionType)
	{
		// Each NetworkAction_ method fills in just its own field on top of this id and action type
		// before sending.
		return new SetNexusTeamInfo { machineID = commonInfo.myMachineId, nexusActionType = nexusActionType };
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void NetworkAction_SetIsUsedForGames(bool isUsedForGames)
	{
		SetNexusTeamInfo info = GetInfo(ENexusActionType.SetIsUsedForGames);
		info.isUsedForGames = isUsedForGames;
		NetworkLibrary.NetworkAction(new SetNexusTeamAction { info = info });
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void NetworkAction_SetTeam(EMultiplayerTeam team)
	{
		SetNexusTeamInfo info = GetInfo(ENexusActionType.SetTeam);
		info.team = team;
		NetworkLibrary.NetworkAction(new SetNexusTeamAction { info = info });
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void NetworkAction_SetName(string name)
	{
		SetNexusTeamInfo info = GetInfo(ENexusActionType.SetDisplayName);
		info.displayName = name;
		NetworkLibrary.NetworkAction(new SetNexusTeamAction { info = info });
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void NetworkAction_SpawnPoints(bool isGameStart)
	{
		SetNexusTeamInfo info = GetInfo(ENexusActionType.SpawnPoints);
		info.isGameStart = isGameStart;
		NetworkLibrary.NetworkAction(new SetNexusTeamAction { info = info });
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void QueueNexusCaptureEffects(EMultiplayerTeam team)
	{
		RpcPlayNexusCaptureEffects(team, false);
		// Plays the capture effects now and also marks one capture effect as queued.
		queuedCaptureEffect = 1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void RemoveAllInWorldMarkers()
	{
		if (NetworkServer.active)
		{
			NetworkServer.SendToAll(new RemoveNexusInWorldMarkersMessage());
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static EMultiplayerTeam GetPrevTeam(EMultiplayerTeam team)
	{
		switch (team)
		{
			case EMultiplayerTeam.RandomTeam:
				return EMultiplayerTeam.Team_4;
			default:
				return team - 1;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static EMultiplayerTeam GetNextTeam(EMultiplayerTeam team)
	{
		switch (team)
		{
			case EMultiplayerTeam.Team_4:
				return EMultiplayerTeam.RandomTeam;
			default:
				return team + 1;
		}
	}
}

public partial class NexusDefinition : MachineDefinition<NexusInstance, NexusDefinition>
{
	[System.Serializable]
	public struct AudioSettings
	{
		public EventReference LootSpawn;
		
		[Tooltip("Played for the local player when they start looting a nexus.\nNot spatialised.")]
		public EventReference PlayerStealingLoot;

		[Tooltip("Played for everyone when a nexus begins being loots.\nSpatialised.")]
		public EventReference BeingLooted;

		[Tooltip("Played for everyone when a nexus completes being loots.\nSpatialised.")]
		public EventReference PointScored;

		[Tooltip("Played when a nexus is damaged during a laser game")]
		public EventReference NexusDamaged;

		[Tooltip("Played during loot world when a single capture would end the game")]
		public EventReference GameNearEnd;

		[Tooltip("Tracks what the current loot world highest score is")]
		public string GameCapturedParameter;

		[Tooltip("Tracks what the current nexus defense health remaining is")]
		public string GameDefendParameter;
		
		[Tooltip("A game has been created - ready up timer is shown on screen")]
		public EventReference GameInitiated;
		
		[Tooltip("Ready up timer is over or all players have readied up - game begins in X seconds")]
		public EventReference GameStartingCountdown;
		
		[Tooltip("Game Starting countdown is over - game is starting!")]
		public EventReference GameStart;

		[Tooltip("Played when a laser game ends")]
		public FMODAudioSource GameEnds;

		[Tooltip("Played when a player joins a laser game ready-up state")]
		public FMODAudioSource JoinGame;
		
		[Tooltip("Played when a player leaves a laser game ready-up state")]
		public FMODAudioSource LeaveGame;
	}
	
	public enum EAudio : int 
	{
		InactiveLoop,
		ActiveLoop,
		BeingLootedLoop,
	}
	
	[System.Serializable] 
	public struct TeamVisuals
	{
		public string DisplayName;
		public Sprite Icon;
		public Color PrimaryColour;
		public Color SecondaryColour;
		
		public Color UIColour;
		public Gradient UIGradient;
		public Color PingNameUIColour;
		public Color PingColour;
		public Color LaserStartColour;
		public Color LaserEndColour;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TeamVisuals GetTeamVisualsForNetID(uint netId)
		{
			// Only identities spawned on this client are found; an unknown id logs an error and
			// returns default visuals.
			if (NetworkClient.spawned.TryGetValue(netId, out var networkIdentity))
			{
				MachineVisuals<NexusInstance, NexusDefinition> machine = networkIdentity.GetComponent<MachineVisuals<NexusInstance, NexusDefinition>>();
				return machine.myDef.GetTeamVisuals(machine.instanceRef.Get<NexusInstance>().team);
			}

			Debug.LogError("Unknown NetID: " + netId);
			return new TeamVisuals();
		}
	}

	[System.Serializable]
	public class NexusSaveData
	{
		public EMultiplayerTeam team;
		public string displayName;
		public int questIdToHide;
		public bool isUsedForGames;
		public bool freeTeleports;
	}

	[Header("Nexus")]
	[Tooltip("Stored energy required to teleport")]
	public float teleportEnergyCost;

	[Tooltip("In-World object instantiated on top of nexuses to indicate their status (team, loot, etc.)")]
	public GameObject teamIndicatorPrefab;
	public GameObject nexusInWorldMarkerPrefab;

	public AudioSettings Audio;

	[Header("Nexus - UI ")]
	[Tooltip("How long players need to hold the Fast Travel button to teleport.\nApplies to both holding the button with a mouse and the controller button.")]
	public float FastTravelInputHoldDuration;
	
	[Tooltip("How long players need to hold the Start Match.\nApplies to both holding the button with a mouse and the controller button.")]
	public float StartMatchInputHoldDuration;
	
	[Header("Nexus - Loot")]
	public Sprite lootIcon;
	public Sprite iconWithLoot;
	public Sprite iconWithoutLoot;
	
	[Header("Nexus - Teams")]
	public TeamVisuals neutral;
	public TeamVisuals team1;
	public TeamVisuals team2;
	public TeamVisuals team3;
	public TeamVisuals team4;
	public TeamVisuals randomTeam;
	public TeamVisuals productionTerminal;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Sprite GetIconForTeam(EMultiplayerTeam team)
	{
		return GetTeamVisuals(team).Icon;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public string GetDisplayNameForTeam(EMultiplayerTeam team)
	{
		return GetTeamVisuals(team).DisplayName;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TeamVisuals GetTeamVisuals(EMultiplayerTeam team)
	{
		switch (team)
		{
			case EMultiplayerTeam.Team_1:
				return team1;
			case EMultiplayerTeam.Team_2:
				return team2;
			case EMultiplayerTeam.Team_3:
				return team3;
			case EMultiplayerTeam.Team_4:
				return team4;
			case EMultiplayerTeam.RandomTeam:
				return randomTeam;
			case EMultiplayerTeam.ProductionTerminal:
				return productionTerminal;
			default:
				return neutral;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitInstance(ref NexusInstance newInstance)
	{
		newInstance._myDef = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.Nexus;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CacheUpdateDelegates()
	{

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateStreamedVisuals(ref NexusInstance inst, Span<Matrix4x4> dynamicLocalMatrices, ref StreamedMachineData<NexusInstance, NexusDefinition> streamedData, float dt)
	{
		// Example: with dt 1, the third tick brings progress to 3, the nexus takes the looting
		// team, looting stops and the definition is scheduled to update.
		if (inst._currentlyLooting)
		{
			const float lootDuration = 3f;
			inst._lootProgress += dt;

			if (inst._lootProgress >= lootDuration)
			{
				inst._lootProgress = 0f;
				inst._currentlyLooting = false; 
				inst.team = inst._currentlyLootingTeam;
				streamedData.definition.ScheduleUpdate();
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool UpdateAudioState(ref NexusInstance inst, ref StreamedMachineData<NexusInstance, NexusDefinition> streamedData)
	{
		// Looting takes priority over the points state when picking the loop.
		if (inst._currentlyLooting)
			streamedData.SetAudioState((int)EAudio.BeingLootedLoop);
		else 
			streamedData.SetAudioState(inst._hasPoints ? (int)EAudio.ActiveLoop : (int)EAudio.InactiveLoop);

		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool SetCustomAudioUpdateFunction(out UpdateAudioStateFunction<NexusInstance, NexusDefinition> func)
	{
		func = 	UpdateAudioState;
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnBuild(MachineInstanceRef<NexusInstance> instRef, in SaveState.BuildableSaveData saveData)
	{
		// A newly built nexus checks its team links first, then spawns points with isGameStart
		// false, which only sends RpcPointsSpawned.
		instRef.Get().ValidateTeam();
		instRef.Get().SpawnPointsNow(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnDeconstruct(ref NexusInstance erasedInstance)
	{
		erasedInstance.ValidateTeam();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineInstanceList<NexusInstance, NexusDefinition> GenerateMachineList()
	{
		return new NexusMachineList();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SaveStateData(ref NexusInstance inst, ref SaveState.BuildableSaveData saveData)
	{
		saveData.customMachineSaveData = new NexusSaveData
		{
			team = inst.team,
			displayName = inst.displayName,
			questIdToHide = inst.questIdToHide,
			isUsedForGames = inst.isUsedForGames,
			freeTeleports = inst.freeTeleports
		};
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void LoadStateData(ref NexusInstance inst, in SaveState.BuildableSaveData saveData)
	{
		// The cast requires the saved custom data to be a NexusSaveData.
		NexusSaveData customSaveData = (NexusSaveData)saveData.customMachineSaveData;
		inst.team = customSaveData.team;
		inst.displayName = customSaveData.displayName;
		inst.questIdToHide = customSaveData.questIdToHide;
		inst.isUsedForGames = customSaveData.isUsedForGames;
		inst.freeTeleports = customSaveData.freeTeleports;
	}
}
