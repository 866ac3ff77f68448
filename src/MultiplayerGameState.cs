using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using Mirror;

public partial class MultiplayerGameState
{
	public static MultiplayerGameLogic RuntimeLogic { get; set; }

	public enum EGameResult : byte
	{
		None = 0,
		TimeOut,
		PlayerDisconnected,
		GameOver,
		PlayerCancelledMatch,
		Victory,
		Defeat
	}

	[Serializable]
	public struct GameResult
	{
		public int GameDataId;
		public EGameResult Result;
		public EMultiplayerTeam WinningTeam;
		public float Duration;//seconds

		/// <summary>
		/// None means no winner, such as a timeout or cancellation.
		/// </summary>
		public bool HasWinningTeam => WinningTeam != EMultiplayerTeam.None;
	}

	public enum EGameState : byte
	{
		None = 0,

		/// <summary>
		/// This is the host before the host sends network command to start the game
		/// </summary>
		Host_WaitingForNetwork,

		/// <summary>
		/// This state should be same for host and clients.
		/// </summary>
		ReadyingUp,
		
		/// <summary>
		/// This state should be same for host and clients.
		/// </summary>
		Countdown,
		
		/// <summary>
		/// This state should be same for host and clients.
		/// </summary>
		Active,
		
		/// <summary>
		/// This state is what clients watch while the host has started the game and they haven't started yet.
		/// </summary>
		ActiveForOtherPlayers,
		
		/// <summary>
		/// This state should be same for host and clients.
		/// </summary>
		TimedOut,
		
		/// <summary>
		/// This state should be same for host and clients.
		/// </summary>
		Ended
	}

	[Serializable]
	public partial struct PlayerState
	{
		public uint PlayerNetId;
		public int Points;
		public uint NexusInstanceId;
		public ushort ShotsFired;
		public ushort ShotsHit;
		public ushort TimesHit;
		public int InvulnerableTickEnd;
		public byte Health;
		public byte Shield;		
		public int ShieldRegenerateStartTick;
		
		public EMultiplayerTeam Team;

		/// <summary>
		/// Reads the server clock on the host and the client clock elsewhere, so both sides compare
		/// against their own timestamp.
		/// </summary>
		public bool IsInvulnerable => InvulnerableTickEnd > (NetworkServer.active ? NetworkServer.localTimestamp : NetworkClient.localTimestamp);
		public bool IsShieldRegenerating => ShieldRegenerateStartTick > (NetworkServer.active ? NetworkServer.localTimestamp : NetworkClient.localTimestamp);
		
		public bool IsLocalPlayer => PlayerNetId == NetworkLibrary.LocalPlayer.netId;

		public void SetShield(byte shield)
		{
			// Regeneration start time is recorded only when the shield was at zero before this
			// call.
			var wasShieldZero = Shield <= 0;
			Shield = shield;

			// Get the tick count when the shield regeneration started
			if (wasShieldZero)
			{
				ShieldRegenerateStartTick = NetworkServer.active ? NetworkServer.localTimestamp : NetworkClient.localTimestamp;
			}
		}

		public bool TryGetNetworkedPlayer(out NetworkedPlayer networkedPlayer)
		{
			// Uses the client's spawned table, so this only finds players spawned on this peer.
			if (NetworkClient.spawned.TryGetValue(PlayerNetId, out var networkIdentity))
			{
				networkedPlayer = networkIdentity.GetComponent<NetworkedPlayer>();
				return networkedPlayer != null;
			}

			networkedPlayer = null;
			return false;
		}


		public string GetPlayerName() {
			if (NetworkClient.spawned.TryGetValue(PlayerNetId, out var networkIdentity))
			{
				NetworkedPlayer networkedPlayer = networkIdentity.GetComponent<NetworkedPlayer>();

				if (networkedPlayer != null) {

					return $"{networkedPlayer.display?.displayNameRaw}";

				}
			}
			
			// Null when the player is not spawned here or has no NetworkedPlayer.
			return null;
		}

		public override string ToString()
		{
			return $"Player Net Id: {PlayerNetId}; Points: {Points}; Nexus Id: {NexusInstanceId}";
		}
	}

	[Serializable]
	public struct GameRuntimeState
	{
		public PlayerState[] Players;
		public uint[] NexusInstancIDs;

		public string GameData;
	}

	public GameRuntimeState _gameRuntimeState;
	
	/// <summary>
	/// State should be equal to the host at all,
	/// but keep ready up, countdown and active all seperate and in sync with host state as well
	/// </summary>
	public EGameState _state;

	/// <summary>
	/// Is synced between host and clients on each state change
	/// </summary>
	public float _timer;

	/// <summary>
	/// What players are in the game of this game ID
	/// </summary>
	public int _activeGameId;
	public GameResult _lastGameResult;

	/// <summary>
	/// Instance of the game itself, contains the runtime logic
	/// </summary>
	public static MultiplayerGameLogic ActiveLogic = null;

	/// <summary>
	/// Whether the local player was on the winning team of the last game
	/// </summary>
	public bool _localPlayerWon = false;

	/// <summary>
	/// First local instance before start ready up game network object
	/// </summary>
	public bool _isFirstLocalInstance = false;

	/// <summary>
	/// Next local game data
	/// </summary>
	public MultiplayerGameData _nextGameData;

	/// <summary>
	/// Current game data
	/// </summary>
	public MultiplayerGameData _currentGameData;

	/// <summary>
	/// Singleton Instance
	/// </summary>
	public static MultiplayerGameState instance
	{
		// Null when no game manager exists, so callers must check before use.
		get
		{
			var gameManager = NetworkingManager.Singleton;
			if (gameManager != null)
			{
				return gameManager._gameState;
			}

			return null;
		}
	}

	/// <summary>
	/// TimedOut and Ended count as out of game even while game data remains set.
	/// </summary>
	public bool IsInGame => _state != EGameState.None && _state != EGameState.TimedOut && _state != EGameState.Ended;
	public bool IsGameRunning => _state == EGameState.Active;
	public bool IsGameActiveForOthers => _state == EGameState.ActiveForOtherPlayers;

	public bool IsLocalPlayerInGame
	{
		// Only the player at index 0 is compared with the local player, so any other slot reads as
		// not in game.
		get => _state != EGameState.ActiveForOtherPlayers && IsInGame && GetPlayerState(0).PlayerNetId == NetworkLibrary.LocalPlayer.netId;
		set
		{
			// Setting true puts the state in ReadyingUp and false puts it in
			// ActiveForOtherPlayers; other states cannot be set this way.
			_state = value ? EGameState.ReadyingUp : EGameState.ActiveForOtherPlayers;
		}
	}

	public bool WasLocalPlayerInGame
	{
		get => _gameRuntimeState.Players.Any(p => p.PlayerNetId == NetworkLibrary.LocalPlayer.netId);
		// Setter does nothing; the value always comes from the player list.
		set { }
	}
	
	public EGameState CurrentState => _state;

	public MultiplayerGameData ActiveGameData
	{
		// Id 0 means no active game, so the getter returns null instead of looking it up.
		get => _activeGameId != 0 ? GameData.instance.GetGameInfo(_activeGameId) : null;
		// Setting null throws, because the id is read from the value.
		set => _activeGameId = value.UniqueId;
	}

	public GameRuntimeState RuntimeState => _gameRuntimeState;

	public MultiplayerGameData LastGameData
	{
		get => _lastGameResult.GameDataId != 0 ? GameData.instance.GetGameInfo(_lastGameResult.GameDataId) : null;
		set => _lastGameResult.GameDataId = value.UniqueId;
	}

	public GameResult LastGameResult => _lastGameResult;

	/// <summary>
	/// Gets the host-only ability to create a new multiplayer game
	/// </summary>
	public bool CanCreateNewGame(int gameId, out MultiplayerGameData multiplayerGameData, out string errorMessage)
	{
		multiplayerGameData = null;

		if (IsInGame)
		{
			errorMessage = "Host is already in a game";
			return false;
		}

		var dataHolder = GameData.instance;

		// Id 0 is rejected before the data holder lookup.
		if (gameId == 0)
		{
			errorMessage = "missing game data asset";
			return false;
		}

		multiplayerGameData = dataHolder.GetGameInfo(gameId);

		if (multiplayerGameData)
		{
			//Good to go, let the host create this game
			errorMessage = null;
			return true;	
		}

		errorMessage = "Game asset none found";
		return false;

	}

	public bool Local_TryCreateGame(int gameId, out string errorMessage)
	{
		if (CanCreateNewGame(gameId, out var multiplayerGameDataReference, out errorMessage))
		{
			//if the server was active and the network was ready, spawn the network object

			_activeGameId = gameId;
			// Waiting state is set first; without an active client it stays there until
			// UpdateVisuals moves it on.
			_state = EGameState.Host_WaitingForNetwork;
			ActiveLogic = null;
			RuntimeLogic = multiplayerGameDataReference.GetRuntimeState();
			RuntimeLogic.OnGameCreate(multiplayerGameDataReference, null);
			Host_InitGameRuntimeState();
			CreationClientCache.Clear();

			if (NetworkClient.active)
			{
				bool networkSuccessful = MultiplayerGameInfo.Local_CreateGameNetworkObject(_activeGameId);
				
				// A failed network object spawn resets the state to None, so the method returns
				// false.
				_state = networkSuccessful ? EGameState.ReadyingUp : EGameState.None;
			}

			return IsInGame;
		}
		
		return false;
	}

	public void Client_CreateGame(int gameId, MultiplayerGameInfo info)
	{
		_activeGameId = gameId;
		
		// ActiveGameData stores only the id, so it overwrites the gameId set just above.
		ActiveGameData = GameData.instance.GetGameInfoFromNetwork(info, out bool fromNetworkData);

		_state = EGameState.ReadyingUp;

		//Local player needs to reset this ready state in the case they host multiple matches in one session
		SpawnLocalPlayerInHomeNexus();
		
		NetworkLibrary.LocalPlayer.TrySetInGame(Steamworks.SteamClient.SteamId.Value, false);
	}
	
	public void Host_StartCountdown()
	{
		if (_state != EGameState.ReadyingUp)
			return;

		// Ready counts are computed but not used to gate the countdown.
		Host_UpdatePlayersReadyState(out int readyPlayers, out int totalPlayers);

		//the host is ready, start
		//trigger networking event
		SendNetworkAction(EMultiplayerActionType.StartCountdown);
		// Logic is attached after the countdown action is sent.
		ActiveLogic = RuntimeLogic;
	}

	public void Client_StartCountdown()
	{
		if (_state != EGameState.ReadyingUp)
			return;

		SpawnLocalPlayerInHomeNexus();
		
		// Clients without logic build the runtime state themselves from the stored game data.
		if (ActiveLogic == null)
		{
			Host_InitGameRuntimeState();
		}
	}
	
	public void Host_StartRunningGame()
	{
		// Only runs from Countdown; a second call after the state changes does nothing.
		if (_state != EGameState.Countdown)
		{
			//"Too late"
			return;
		}

		Host_UpdatePlayersReadyState(out int readyPlayers, out int totalPlayers);

		//Give everyone a starting point
		GivePointsToAllPlayers(1);
		NetworkingManager.GameLaunchInitializedRealTime = Time.realtimeSinceStartup;

		ActiveLogic.OnGameStart(ActiveGameData, null);

		//Inform other players in this game that the host has started, and to set up game log etc.
		SendNetworkAction(EMultiplayerActionType.StartRunningGame);
	}

	public void Client_StartRunningGame(MultiplayerGameInfo info)
	{
		ActiveGameData = GameData.instance.GetGameInfoFromNetwork(info, out bool fromNetworkData);

		// Logic is replaced only when the game info came from network data; otherwise the existing
		// ActiveLogic must already be set.
		if (fromNetworkData)
			ActiveLogic = RuntimeLogic;

		ActiveLogic.OnGameStart(ActiveGameData, info);

		AudioManager.instance.PlayClipWorldPitched(GameData.instance.GameStartSounds[0], Vector3.zero, UnityEngine.Random.Range(0.85f,1.15f), 1f, 0f);
	}

	/// <summary>
	/// Send a request to end the game/return home early
	/// </summary>
	public void RequestEndGameEarly()
	{
		if (_state == EGameState.Active)
		{
			//The host ended early, just resort to normal logic then call the ending
			SendNetworkAction(EMultiplayerActionType.RequestEndGame, EGameResult.PlayerCancelledMatch.ToString());
		}
		//If we did not start, and the host does want to end the game...
		else if (_state == EGameState.ReadyingUp  && NetworkServer.active)
		{
			//Okay then, let's cancel this game
			if (NetworkServer.active)
			{
				SendNetworkAction(EMultiplayerActionType.CancelGame);
			}
		}
	}

	/// <summary>
	/// Duration comes from MultiplayerInit.delay instead of a measured match time; the winning team
	/// defaults to Loot.
	/// </summary>
	public MultiplayerGameState.GameResult GetGameEndResult(MultiplayerGameState.EGameResult gameResult, EMultiplayerTeam winningTeam = EMultiplayerTeam.Loot)
	{
		var result = new MultiplayerGameState.GameResult
		{
			GameDataId = _activeGameId,
			Result = gameResult,
			WinningTeam = winningTeam,
			Duration = _timer
		};

		return result;
	}

	public void Host_EndGame(MultiplayerGameState.EGameResult gameResult, EMultiplayerTeam winningTeam)
	{
		var result = GetGameEndResult(gameResult, winningTeam);
		
		// Only the result enum is sent as text; the built result and winning team are not sent.
		SendNetworkAction(
			EMultiplayerActionType.EndGame, 
			gameResult.ToString());
	}

	public void Client_EndGame(MultiplayerGameState.GameResult result)
	{
		_state = EGameState.Ended;

		LastGameData = ActiveGameData;
		_lastGameResult = result;

		// The host ends the game for everyone on return; clients only go home.
		var nextResult = NetworkClient.isHostClient
			? EMultiplayerExitResult.HomeNowAndEndGame
			: EMultiplayerExitResult.HomeNow;

		//Send player back home, if this is a final game review nexus, and we disconnected, this is a developer issue
		ActiveGameData.ReturnHome(_lastGameResult.GameDataId, nextResult);
		
		if (_lastGameResult.HasWinningTeam)
		{
			// Only winners are recorded; a loss leaves _localPlayerWon unchanged from earlier
			// games.
			bool isWinner = NetworkLibrary.LocalPlayer.TeamAssignment == _lastGameResult.WinningTeam;

			if (isWinner)
			{
				instance._localPlayerWon = true;
				if (ActiveLogic != null)
				{
					ActiveLogic.Host_IsPlayerGoingToWin(NetworkLibrary.LocalPlayer.netId);
				}
			}
		}
	}

	/// <summary>
	/// Cancel the game before the host starts countdown, or while the countdown is running...
	/// After the host starts the countdown, clients will wait for host network state to be received
	/// </summary>
	public void Host_CancelGame()
	{
		if (NetworkServer.active && IsInGame)
		{
			SendNetworkAction(EMultiplayerActionType.CancelGame);
		}
	}

	public void Client_CancelGame()
	{
		//Client pre game
		if (_state == EGameState.ReadyingUp)
		{
			// Leaving ReadyingUp is marked as TimedOut so IsInGame turns false.
			_state = EGameState.TimedOut;
			
			
			if (ActiveGameData != null)
			{
				//Send player back home, if this is a final game review nexus, and we disconnected, this is a developer issue
				ActiveGameData.ReturnHome(_activeGameId, EMultiplayerExitResult.HomeNow);
			}
		}

		//Client started game...
		else if (_state == EGameState.Countdown)
		{
			//Host left this player hanging in the game countdown....
			_state = EGameState.TimedOut;
			if (ActiveGameData != null)
			{
				//Send player back home, if this is a final game review nexus, and we disconnected, this is a developer issue
				ActiveGameData.ReturnHome(_activeGameId,EMultiplayerExitResult.HomeNow);
			}
		}
		
		//Client started game...
		else if (_state == EGameState.Active || _state == EGameState.ActiveForOtherPlayers)
		{
			//Send player back home, if this is a final game review nexus, and we disconnected, this is a developer issue
			ActiveGameData.ReturnHome(_activeGameId,EMultiplayerExitResult.None);
		}
	}

	/// <summary>
	/// Used for networking, visuals, etc, stays up to date with logic state
	/// </summary>
	public void Host_UpdateActiveGameState()
	{
		//Used for both host and clients
		if (ActiveLogic == null)
		{
			if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Warning))
				ADebug.LogWarning($"(Host_UpdateActiveGameState) - ActiveLogic is missing, cannot update game state");
			return;
		}

		var session = RuntimeLogic.GetPlayerSessions();

		MultiplayerGameState.PlayerState[] stateArray = new MultiplayerGameState.PlayerState[session.Count];

		for (int i = 0; i < session.Count; i++)
		{
			//Because this session count may be "None", we check against the runtime length for player states
			MultiplayerGameLogic.PlayerSessionData? existingPlayerData = session[i];
			MultiplayerGameState.PlayerState? existingPlayerState = null;
			
			// Sessions can outnumber stored states, so missing slots are built fresh.
			if (i < _gameRuntimeState.Players.Length)
			{
				existingPlayerState = _gameRuntimeState.Players[i];	
			}
			
			//This past player state does not exist, or is nexus instance id zero.
			bool needsNewState = existingPlayerState == null 
                                 || existingPlayerState.Value.NexusInstanceId == 0;
			
			if (needsNewState)
			{
				stateArray[i] = existingPlayerState.HasValue ? existingPlayerState.Value : new MultiplayerGameState.PlayerState();

				// Server spawned table: this method must run on the host.
				NetworkIdentity identity = NetworkServer.spawned[existingPlayerData.Value.PlayerNetId];
				NetworkedPlayer networkedPlayer = identity.GetComponent<NetworkedPlayer>();
				NetworkedPlayer myNetworkedPlayer = (NetworkedPlayer)networkedPlayer;

				stateArray[i].PlayerNetId = existingPlayerData.Value.PlayerNetId;
				stateArray[i].NexusInstanceId = networkedPlayer.currentNexusId;

				if (!(ActiveLogic is MultiplayerGameLogicAsteroids))
				{
					stateArray[i].Team = myNetworkedPlayer.TeamAssignment;
				}
				else
				{
					// Survivor mode puts everyone on Loot instead of their assigned team.
					stateArray[i].Team = EMultiplayerTeam.Loot;
				}

				if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Verbose))
				{
					string msgAdd = $"Player added ";

					ADebug.Log($"{msgAdd}(Player) at index {i}, {NetworkClient.localTimestamp}");
				}
			}
			else
			{
				stateArray[i] = existingPlayerState.Value;
			}

			ref var current = ref stateArray[i];

			ref var syncd = ref session.DataRef[i];

			// Previous state wins when present, so values come from the last update and not from
			// stateArray, but a state built fresh above keeps the team it was just assigned; the
			// session copy is synced to it.
			var ns = existingPlayerState ?? current;

			syncd.Shld = current.Shield = ns.Shield;
			syncd.Hlth = current.Health = ns.Health;
			syncd.ShieldRegenerateStartTick = current.ShieldRegenerateStartTick = ns.ShieldRegenerateStartTick;
			current.Points = ns.Points;
			current.ShotsFired = ns.ShotsFired;
			current.ShotsHit = ns.ShotsHit;
			current.TimesHit = ns.TimesHit;
			current.Team = needsNewState ? current.Team : ns.Team;

			if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Verbose))
			{
				var ownerId = ns.NexusInstanceId;
				ADebug.Log($"Host_UpdateActiveGameState: Player:({ns.PlayerNetId}) Points:({ns.Points}), Shield Amt:({ns.Shield}) OwnerId:({ownerId})");
			}
		}

		RuntimeLogic.Update(this, Time.deltaTime);
		
		var nexuses = RuntimeLogic.RuntimeData;

		var nexusesLength = nexuses?.Length ?? 0;
		
		if (_gameRuntimeState.NexusInstancIDs == null ||
		    nexusesLength != _gameRuntimeState.NexusInstancIDs.Length)
		{
			// Reallocated only when the count changes, e.g. 3 nexuses against a stored 2.
			_gameRuntimeState.NexusInstancIDs = new uint[nexusesLength];
		}
		
		if (nexuses != null)
		{
			for (int i = 0; i < nexuses.Length; i++)
			{
				_gameRuntimeState.NexusInstancIDs[i] = nexuses[i];
			}
		}

		_gameRuntimeState.Players = stateArray;
		// Players and game data are written before the snapshot so clients receive this update's
		// values.
		_gameRuntimeState.GameData = ActiveLogic.GetCustomGameStateData();

		var state = GetRuntimeStateToSendOverNetwork();
		NetworkServer.SendToAll(state);
	}
	
	public void OnPlayerShoot(ShootInfo shotInfo)
	{
		if (ActiveLogic == null)
		{
			if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Verbose))
				ADebug.LogWarning($"(Host_UpdateActiveGameState) - ActiveLogic is missing, cannot update game state");
			return;
		}

		ActiveLogic.OnWeaponShot(shotInfo);
		_gameRuntimeState.GameData = ActiveLogic.GetCustomGameStateData();

		var state = GetRuntimeStateToSendOverNetwork();

		NetworkServer.SendToAll(state);
	}
	
	public void GivePointsToPlayer(uint playerID, int pointsToAdd)
	{
		// Single-pass loop: continue skips a missing player and return aborts a non-host call.
		for (int i = 0; i < 1; i++)
		{
			var index = 0;
			if (!TryGetPlayerIndexById(playerID, out int playerIndex))
			{
				ADebug.LogWarning($"{i}: Player net id {playerID} not found");
				continue;
			}

			var currentPoints = GetPlayerState(playerIndex).Points;

			// Non-host callers hand the change to the host and stop here; index is always 0.
			if (!NetworkApplyHostAuthorityWorkaround(index, 1.5f))
			{
				if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Verbose))
					ADebug.Log($"GiveMultiplayerPointsAction: Sent action to host");

				return;
			}
			
			// Clamped to 0–999, e.g. 995 + 10 gives 999.
			var points = (int) Mathf.Clamp((float)currentPoints + pointsToAdd, 0, 999);

			_gameRuntimeState.Players[playerIndex].Points = points;
		
			if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Verbose))
				ADebug.Log($"GiveMultiplayerPointsAction: (Player {playerID}) - before {currentPoints}, adding {pointsToAdd}, now {GetPlayerState(playerIndex).Points}");
		}
	}
	
	public void TakePointsFromPlayer(uint playerID, int pointsToRemove)
	{
		for (int i = 0; i < 1; i++)
		{
			var index = 0;
			if (!TryGetPlayerIndexById(playerID, out int playerIndex))
			{
				ADebug.LogWarning($"{i}: Player net id {playerID} not found");
				continue;
			}

			var currentPoints = GetPlayerState(playerIndex).Points;

			if (!NetworkApplyHostAuthorityWorkaround(index, 1.5f))
			{
				if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Verbose))
					ADebug.Log($"TakePointsFromPlayer: Sent action to host");

				return;
			}

			// Negative amounts are treated as positive so this can only lower points, e.g. 3 -
			// |-5| gives 0.
			pointsToRemove = Mathf.Abs(pointsToRemove);
			
			var points = (int) Mathf.Clamp((float)currentPoints - pointsToRemove, 0, 999);

			_gameRuntimeState.Players[playerIndex].Points = points;
		
			if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Verbose))
				ADebug.Log($"TakePointsFromPlayer: (Player {playerID}) - before {currentPoints}, taking {pointsToRemove}, now {GetPlayerState(playerIndex).Points}");
		
		}
	}

	public void GivePointsToAllPlayers(int pointsToAdd)
	{
		//Add to every player
		for (int i = 0; i < _gameRuntimeState.Players.Length; i++)
		{
			GivePointsToPlayer(_gameRuntimeState.Players[i].PlayerNetId, pointsToAdd);
		}
	}
	
	/// <summary>
	/// Returns a reference into the array, so writes change the stored state; a bad index throws.
	/// </summary>
	public ref PlayerState GetPlayerState(int playerIndex) => ref _gameRuntimeState.Players[playerIndex];

	public bool TryGetPlayerStateById(uint netId, out PlayerState playerState)
	{
		var playerIndex = Array.FindIndex(_gameRuntimeState.Players, ps => ps.PlayerNetId == netId);
		// Net id 0 marks a missing player in the default result.
		playerState = playerIndex >= 0 ? _gameRuntimeState.Players[playerIndex] : new PlayerState {PlayerNetId = 0};
		return playerIndex >= 0;
	}

	public PlayerState GetLocalPlayerState() {
		var playerIndex = Array.FindIndex(_gameRuntimeState.Players, ps => ps.PlayerNetId == NetworkLibrary.LocalPlayer.netId);
		return playerIndex >= 0 ? _gameRuntimeState.Players[playerIndex] : new PlayerState { PlayerNetId = 0 };
	}
	public int GetNumberOfPlayersInMatch()
	{
		var runtimeLogic = RuntimeLogic;
		// Zero when there is no runtime logic.
		int count = runtimeLogic != null ? runtimeLogic.GetPlayerSessions().Count : 0;

		return count;
	}

	public float GetCurrentLaserGunCooldownMultiplier()
	{
		float multiplier = 1.0f;

		if (RuntimeLogic != null)
		{
			if (RuntimeLogic.GetPlayerSession(NetworkLibrary.LocalPlayer.netId, out var session))
			{
				Type type = session.Type;

				var lastShot = session.LastHitTimestamp;

				// The flag is true when fewer than two ticks have passed since the last hit, and it
				// overrides the class bonuses.
				bool wasShotRecent = (NetworkClient.localTimestamp - lastShot) < 2;

				if (wasShotRecent)
					multiplier = 2.0f;
				else if (type == typeof(Tank))
					multiplier = 0.65f;
				else if (type == typeof(Gambler))
					multiplier = 0.5f + UnityEngine.Random.Range(0.0f, 1.0f);
				else if (type == typeof(Ninja))
					multiplier = 0.9f;

			}
		}
		else
		{
			Debug.Log($"Multiplayer logic is null");
		}

		return multiplier;
	}

	public bool TryGetCurrentCountdown(out float countdown)
	{
		countdown = 0;
		
		if (CurrentState != EGameState.Countdown)
			return false;

		// Whole seconds counted up since the countdown started, not seconds remaining.
		countdown = Mathf.Floor(_timer);
		
		return true;
	}

	/// <summary>
	/// Only the host should call this
	/// </summary>
	/// <param name="readyPlayers"></param>
	/// <param name="totalPlayers"></param>
	public void Host_UpdatePlayersReadyState(out int readyPlayers, out int totalPlayers) {
	 
		var currentPlayersInGame = NetworkServer.spawned.Where(ni =>
			ni.Value.TryGetComponent(out NetworkedPlayer player)
			&& player.inGame);
    
		
		var currentGameData = ActiveGameData;
		var runtimeState = RuntimeState;
		
		readyPlayers = currentPlayersInGame.Count(kvp =>
		{
			if (!kvp.Value.TryGetComponent(out NetworkedPlayer player) || player.currentGameId != currentGameData.UniqueId)
				return false;

			return player.IsReadyToStartMultiplayerGame;
		});
		
		// Total is at least 1, so later ready/total ratios never divide by zero.
		totalPlayers = Mathf.Max(currentPlayersInGame.Count(
			kvp => kvp.Value.TryGetComponent(out NetworkedPlayer player) && player.currentGameId == currentGameData.UniqueId),1);
	}

	public void SpawnLocalPlayerInHomeNexus()
	{
		var myNetworkPlayer = NetworkLibrary.LocalPlayer;

		//Local player is going to spawn in home nexus if not spawned yet
		if (myNetworkPlayer.insideHomebase && myNetworkPlayer.TeamAssignment != EMultiplayerTeam.Loot ||
		    myNetworkPlayer.Resume(Steamworks.SteamClient.SteamId.Value, out NexusInstance existingNexus))
		{
			return;
		}
		
		PlayerHoverSystem playerHoverSystem = PlayerHoverSystem.main;
		NexusDefinition.TargetPlayer source = new NexusDefinition.TargetPlayer
		{
			ownerNetId = myNetworkPlayer.netId,
			playerId = myNetworkPlayer.playerID       
		};

		NetworkedPlayer localPlayer = myNetworkPlayer;
		// Starting jet energy is random, from 1800 up to but not including 3600.
		localPlayer.jetBootEnergy = UnityEngine.Random.Range(1800, 3600);
                
		playerHoverSystem.JoinGame(source, false);
                
		InventoryUI.instance?.HardRefreshFromNetwork();
                
		NexusDefinition.main.SpawnPlayer(new NexusDefinition.TargetPlayer
		{
			ownerNetId = myNetworkPlayer.netId,
			playerId = myNetworkPlayer.playerID
		});
		
		// Nexus id is reset to 0 after spawning; other code treats 0 as not in a match nexus.
		localPlayer.currentNexusId = 0;
													
		localPlayer.SetMyName();
	}

	public Dictionary<EMultiplayerTeam, int> GetTeamScores()
	{
		var runtimeState = RuntimeState;

		// Every team except None starts at zero, so teams without players still appear.
		var teamScores = Enum.GetValues(typeof(EMultiplayerTeam)).Cast<EMultiplayerTeam>().Where(
			et => et != EMultiplayerTeam.None).ToDictionary(t => t, _ => 0);

		foreach (var playerState in runtimeState.Players)
		{
			var team = playerState.Team;
			
			// Points of players on None are ignored.
			if (teamScores.ContainsKey(team))
				teamScores[team] += playerState.Points;
		}

		return teamScores;
	}

	public bool IsEnemyOfLocalPlayer(NetworkBehaviour otherPlayer)
	{
		var ownTeam = NetworkLibrary.LocalPlayer.TeamAssignment;
		return (otherPlayer.netIdentity.netId != NetworkLibrary.LocalPlayer.netId)
			   && (ownTeam == EMultiplayerTeam.None || ownTeam != EMultiplayerTeam.Loot) && 
			   ArePlayersInTheSameTeam(NetworkLibrary.LocalPlayer.netId, otherPlayer.netIdentity.netId) == false;
	}
	
	public bool ArePlayersInTheSameTeam(NetworkBehaviour playerA, NetworkBehaviour playerB)
	{
		return ArePlayersInTheSameTeam(playerA.netId, playerB.netId);
	}

	public bool ArePlayersInTheSameTeam(uint player1NetId, uint player2NetId)
	{
		// Unknown ids default to team None, so they never count as teammates.
		var team1 = RuntimeState.Players.FirstOrDefault(ps => ps.PlayerNetId == player1NetId, new PlayerState { Team = EMultiplayerTeam.None }).Team;
		var team2 = RuntimeState.Players.FirstOrDefault(ps => ps.PlayerNetId == player2NetId, new PlayerState { Team = EMultiplayerTeam.None }).Team;

		//If in DM atleast (player 1 & 2 are zero) 
		return team1 != EMultiplayerTeam.None && team2 != EMultiplayerTeam.None && team1 == team2;
	}

	public bool IsRaycastOnValidTarget(RaycastHit raycastHit, NetworkedPlayer networkedPlayerHit)
	{
		return raycastHit.transform
			      .TryGetComponent(out NetworkedPlayer myNetworkedPlayerOtherPlayer) &&
		       //Verify their NexusId is not the same as ours, otherwise we're shooting at self/own base...
		       //In addition, make sure the Nexus instance id is not zero...
		       networkedPlayerHit.inGame &&
		       networkedPlayerHit.currentNexusId != 0 &&
		       networkedPlayerHit.currentNexusId != (NetworkLibrary.LocalPlayer != null ? NetworkLibrary.LocalPlayer.currentNexusId : 0) &&
		       //Make sure this nexus is in the players in match list
		       IsNexusInGame(ref myNetworkedPlayerOtherPlayer.currentNexusInstance);
	}

	public bool IsNexusInGame(ref NexusInstance nexusInstance)
	{
		if (ActiveLogic == null)
			return false;

		var players = ActiveLogic.GetPlayerSessions();

		for (int i = 0; i < players.Count; i++)
		{
			var player = players[i];

			if (player.NexusInstanceId == nexusInstance.commonInfo.myMachineId)
				return true;
		}

		return false;
	}

	public static Dictionary<EMultiplayerTeam, uint> GetTeamNexuses(bool includeLoot)
	{
		var teamNexuses = new Dictionary<EMultiplayerTeam, uint>();
		
		foreach (var nnp in NetworkClient.spawned)
		{
			if (!nnp.Value.TryGetComponent(out NetworkedPlayer networkedPlayer) || networkedPlayer.currentNexusId == 0)
				continue;

			var team = ((NetworkedPlayer)networkedPlayer).TeamAssignment;

			// The first player found per team decides that team's nexus.
			if (teamNexuses.TryGetValue(team, out _)) continue;
						
			if (!includeLoot && team == EMultiplayerTeam.Loot) continue;
			
			teamNexuses.Add(team, networkedPlayer.currentNexusId);
		}

		return teamNexuses;
	}

	public void Update(float dt, bool isRefresh)
	{

		if (ActiveLogic != null && SafeZone.main != null && Mathf.FloorToInt(ActiveLogic.remainingTime) < Mathf.FloorToInt(ActiveLogic.remainingTime+UnityEngine.Time.deltaTime))
		{
			SafeZone.main.MaintainMaterial();
		}
		if (NetworkServer.active)
		{
			instance.Host_UpdateActiveGameState();
		}

		//Process Visuals
		UpdateVisuals(dt);

		//Client, if this is a new update sent from the host, sync the nexus instances...
		//Visitors are invisible
		bool isLoot = WasLocalPlayerInGame;
		
		if (isLoot || instance.IsGameActiveForOthers)
		{
			MultiplayerNexusInstances.Instance.SyncUp(_gameRuntimeState.NexusInstancIDs, true);
		}
	}

	/// <summary>
	/// Individual update for visuals only
	/// </summary>
	/// <param name="dt"></param>
	public void UpdateVisuals(float dt)
	{
		switch (_state)
		{
			//Host created a game, waiting for network to spawn objects etc...
			case EGameState.Host_WaitingForNetwork:
				MultiplayerNexusInstances.Instance.OnHostUpdate();

				// Client readiness moves the host on to ReadyingUp and resets the timer.
				if (NetworkClient.active)
				{
					//Created on client, send it's game info bits to host
					SetState(EGameState.ReadyingUp);
				}
				break;

			//Everyone is in limbo, waiting for all players in this game to indicate ready...
			case EGameState.ReadyingUp:
				_timer += dt;
				if (NetworkServer.active)
				{
					Host_UpdatePlayersReadyState(out int readyPlayers, out int totalPlayers);
					if (ActiveGameData.CanStartGame(_timer, readyPlayers, totalPlayers))
						Host_StartCountdown();
				}
				break;

			//As soon as one player in the group indicates they anxiously want to start, let's start the countdown
			//Once the host is also ready, networking sends packet to start the countdown...
			case EGameState.Countdown:
				{
					const float cdLength = 5f;
					_timer += dt;
					// Fires once, on the frame that reaches the 5-second mark; the state leaves
					// Countdown when the start action comes back.
					if (_timer >= cdLength && _timer - dt < cdLength)
					{
						if (NetworkServer.active)
							Host_StartRunningGame();
						else
							Client_StartRunningGame(null);
					}

					break;
				}
		}
	}

	public void CopyTo(ref MultiplayerGameState target)
	{
		target._nextGameData = _nextGameData;
		target._currentGameData = _currentGameData;
		// The runtime state struct holds its arrays by reference, so the target shares Players and
		// NexusInstancIDs with this instance.
		target._gameRuntimeState = _gameRuntimeState;
		target._state = _state;
		target._timer = _timer;
		target._activeGameId = _activeGameId;
		target._lastGameResult = _lastGameResult;
	}

	public void SetState(EGameState newState)
	{
		if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Verbose))
			ADebug.Log($"Set State: From:{_state}, To:{newState}");
		
		_state = newState;

		// Every state change restarts the timer, which the countdown depends on.
		_timer = 0;
	}

	public MultiplayerGameState.GameRuntimeState GetRuntimeStateToSendOverNetwork()
	{
		return _gameRuntimeState;
	}

	/// <summary>
	/// Sends this action off to the host to perform.
	/// </summary>
	/// <param name="actionType"></param>
	/// <param name="data"></param>
	public void SendNetworkAction(EMultiplayerActionType actionType, string data = null)
	{
		var gameAction = new MultiplayerGameAction
		{
			info = new MultiplayerGameInfo { multiplayerActionType = actionType,
			data = data }
		};
		
		
		if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Verbose))
			ADebug.Log($"SendActionToServer: Send action to server... {actionType}");
        
		// Every action goes through the manager's command, even when called on the host.
		NetworkLibrary.NetworkAction(gameAction);
	}

	public void Client_UpdateStateFromHost(GameRuntimeState runtimeState)
	{
		_gameRuntimeState = runtimeState;
		
		//Get the active runtime game
		ActiveLogic = RuntimeLogic;
		
		//Instantiate Actor Objects
		MultiplayerInstantiation.Instance.InstantiateAllActors();
		
		//Apply newly received updates
		ActiveLogic.FromCustomGameStateData(runtimeState.GameData);

		var players = _gameRuntimeState.Players;
		
		
		
		//Apply the status of each player state to the networked object if exists
		for (int i = 0; i < players.Length; i++)
		{
			var player = players[i];

			// Net id 0 marks an empty slot.
			if (player.PlayerNetId == 0)
				continue;

			if (player.TryGetNetworkedPlayer(out NetworkedPlayer networkedPlayer))
			{
				if (networkedPlayer.isLocalPlayer)
				{
					// Only the local player's shield is re-applied so its regeneration tick is set
					// locally; the copy is written back because PlayerState is a struct.
					player.SetShield(player.Shield);
					players[i] = player;
				}
				((NetworkedPlayer)networkedPlayer).TeamAssignment = player.Team;
			}
		}
	}

	public static void TryPlayShotSuccessAudio(ShootInfo shotInfo)
	{
		if (NetworkLibrary.LocalPlayer.netId == shotInfo.ShooterPlayer)
		{
			if (shotInfo.HitPlayerHit)
			{
				AudioManager.instance.PlayClip2D(
					Resources.Load<AudioClip>(
						"Audio/Sounds/Weapons/LaserGun/48595__soundcontributor__hitmarker"
					),
					1, 1, 0
				);
			}
		}
	}

	public static void TryPlayHitByEnemyAudio(ShootInfo shotInfo)
	{
		//Don't fire for self friendly shot...
		if (NetworkLibrary.LocalPlayer.netId == shotInfo.HitPlayerNetId)
		{
			// A shielded hit and an unshielded hit use different clips.
			string hitClipName = shotInfo.HitPlayerShield > 0 ? "(1f4cc7)216531__audiocreator__bhav_boink": "(e31717)478116__fxrecordist__halcyon-medium-metalic-impact"; 
			AudioManager.instance.PlayClip2D(
				Resources.Load<AudioClip>(
					$"Audio/Sounds/Weapons/LaserGun/{hitClipName}"
				),
				0.5f, 0.95f, 1
			);
		}
	}

	public bool TryGetPlayerIndexById(uint netId, out int index)
	{
		index = Array.FindIndex(_gameRuntimeState.Players, ps => ps.PlayerNetId == netId);
		return index >= 0;
	}

	public bool IsPlayerInGame(uint playerNetId)
	{
		return _gameRuntimeState.Players.Any(ps => ps.PlayerNetId == playerNetId);
	}

	public bool AreAllPlayersStillConnected()
	{
		// A client that is not one of the game's players has nobody to check.
		if (!_gameRuntimeState.Players.Any(p => p.IsLocalPlayer))
		{
			return true;
		}
		
		return _gameRuntimeState.Players.All(p =>
		{
			//Is this non-local player still in the game and running?
			if (p.PlayerNetId != NetworkLibrary.LocalPlayer.netId &&
			    NetworkClient.spawned.TryGetValue(p.PlayerNetId, out var playerIdentity) &&
			    playerIdentity.gameObject.TryGetComponent(out NetworkedPlayer networkedPlayer) &&
			    !networkedPlayer.inGame)
			{
				return false;
			}

			return true;
		});
	}
	

	public void Host_InitGameRuntimeState()
	{
		if (NetworkServer.active)
		{
			ActiveLogic = RuntimeLogic;
		}
		else
		{
			ActiveLogic = RuntimeLogic;
			ActiveLogic.FromCustomGameStateData(_gameRuntimeState.GameData);
		}
		
		MultiplayerInstantiation.Instance.InstantiateAllActors();

		var playerStates = new List<PlayerState>();

		for (int i = 0; i < ActiveLogic.GetPlayerSessions().Count; i++)
		{
			var playerSession = ActiveLogic.GetPlayerSessions()[i];

			if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Verbose))
			{
				Debug.Log($"Player arr value {i}: PlayerAssigned: {playerSession.PlayerAssigned}, IsValid: {!playerSession.IsNoNexusOwner}, (Nexus ID {playerSession.NexusInstanceId})");
			}
			
			// Sessions with no nexus owner get no player state.
			if (playerSession.IsNoNexusOwner)
			{
				continue;
			}
			
			var playerState = new PlayerState
			{
				NexusInstanceId = playerSession.NexusInstanceId,
				PlayerNetId = playerSession.PlayerAssigned,
				
				Team = ActiveLogic is MultiplayerGameLogicAsteroids ? EMultiplayerTeam.Loot : NetworkLibrary.GetPlayer(playerSession.PlayerAssigned).TeamAssignment
			};
			
			playerStates.Add(playerState);
		}

		if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Verbose))
		{
			Debug.Log($"Create new GameData *** playerStatesCount: {playerStates.Count}");	
		}
		
		_gameRuntimeState.Players = playerStates.ToArray();
		// Nexus ids start empty and are filled by the host's next state update.
		_gameRuntimeState.NexusInstancIDs = Array.Empty<uint>();
		_gameRuntimeState.GameData = ActiveLogic.GetCustomGameStateData();
	}

	public void LootNexusFromNetworkAction(MultiplayerGameLootNexusInfo info)
	{
		var netId = info.playerID;
		var signature = info.Signature;

		if (NetworkClient.spawned.TryGetValue(netId, out NetworkIdentity networkIdentity))
		{
			MultiplayerGameLogicLoot system;
			
			//Only the client and the authority server of this nexus instance can apply it...
			switch (signature)
			{
				// Only signature 0 is handled; any other value is logged and dropped.
				case 0: 
					system = ActiveLogic as MultiplayerGameLogicLoot;
					break;
				default:
					ADebug.Log($"LootNexusFromNetworkAction: signature {signature} not handled");
					return;
			}
			
			if (ADebug.IsOnOrAboveAlert(ADebug.DebugLevel.Verbose))
				ADebug.Log($"LootNexusFromNetworkAction: Send Loot Action");

			system.PlayerLootNexus(info);
		}
	}

	public void OnGUI() {
		
		if (!Application.isPlaying)
			return;
		
		//Create a new array in order to sort the target team
		var gameRuntimeState = RuntimeState;
		var playerStates = new PlayerState[gameRuntimeState.Players.Length];

		
		Array.Copy(gameRuntimeState.Players, playerStates, gameRuntimeState.Players.Length);

		var players = playerStates;
		
		// Sort is ascending, so the lowest scorer is listed first in each team.
		System.Array.Sort(players, (a, b) => a.Points.CompareTo(b.Points));
		
		GUILayout.Space(10);

		var teamScores = GetTeamScores();
		
		foreach (var teamScore in teamScores)
		{
			//Top line of box
			GUI.DrawTexture(GUILayoutUtility.GetLastRect(), Texture2D.blackTexture);
			
			//Left line of box
			var lr = GUILayoutUtility.GetLastRect();
			lr.x -= 10;
			lr.width = 2;
			
			GUI.DrawTexture(lr, Texture2D.blackTexture);
			
			//Right line of box
			lr.x += 10+440;
			GUI.DrawTexture(lr, Texture2D.blackTexture);
			
			GUILayout.BeginHorizontal();
			GUILayout.Label($"{teamScore.Key} Team", GUILayout.Width(100));
			GUILayout.Label($"Score: {teamScore.Value}", GUILayout.Width(100));
			GUILayout.EndHorizontal();

			foreach (var playerState in players)
			{
				var networkId = playerState.PlayerNetId;

				if (!NetworkClient.spawned.TryGetValue(networkId, out NetworkIdentity networkIdentity))
					continue;

				if (!networkIdentity.TryGetComponent(out NetworkedPlayer networkedPlayer))
					continue;

				var username = networkedPlayer.display?.displayNameRaw;

				if (username == default)
					username = $"User {networkId}";
				
				if (playerState.Team != teamScore.Key)
					continue;
				
				GUILayout.BeginHorizontal();

				GUILayout.Label($"{username} [{playerState.Team}]", GUILayout.Width(100));
				GUILayout.Label($"Points: {playerState.Points}",GUILayout.Width(100));

				// At least one shot is assumed to avoid dividing by zero: 3 hits of 4 shots gives
				// 75.
				var percentShotsHit = ((float) playerState.ShotsHit / Mathf.Max(1, (float) playerState.ShotsFired));

				// Rounds to two decimals as a percent, e.g. 0.12345 becomes 12.35.
				percentShotsHit = Mathf.RoundToInt(percentShotsHit * 10000.0f) * 0.01f;

				GUILayout.Label($"{percentShotsHit}% Shots Hit", GUILayout.Width(100));
				GUILayout.Label($"{playerState.Health} Health", GUILayout.Width(60));
				GUILayout.Label($"{playerState.Shield} Shield", GUILayout.Width(60));

				GUILayout.EndHorizontal();
			}
		}
	}
}
