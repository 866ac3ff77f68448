/*
 * Session state shared by host and clients: the player roster, team points, tie-breaking, shield
 * and health damage, loot nexus refill timing and message templating. Player data lives in the
 * _gameRuntimeState.Players array, and most helpers treat a null array as empty. SetDirty pushes
 * runtime state to all clients, and only while the server is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;

public partial class MultiplayerGameState
{
	/// <summary>
	/// Ignores both arguments and only reports whether the server is running.
	/// </summary>
	public bool NetworkApplyHostAuthorityWorkaround(int index, float delay)
	{
		return NetworkServer.active;
	}

	public enum GameStateType : byte
	{
		Server,
		Client
	}

	public int Key;

	public List<uint> PlayerNetIds = new List<uint>();

	public Dictionary<uint, MultiplayerGameState> CreationClientCache = new Dictionary<uint, MultiplayerGameState>();

	public MultiplayerGameState()
	{
	}

	/// <summary>
	/// Appends the creator if the supplied list lacks it. A server-type state registers the
	/// manager's current game state under the key, replacing any earlier entry.
	/// </summary>
	public MultiplayerGameState(GameStateType type, int key, uint creatorNetId, List<uint> playerNetIds = null)
	{
		Key = key;

		if (playerNetIds != null)
		{
			PlayerNetIds.AddRange(playerNetIds);
		}

		if (!PlayerNetIds.Contains(creatorNetId))
		{
			PlayerNetIds.Add(creatorNetId);
		}

		if (type == GameStateType.Server)
		{
			NetworkingManager.Games[key] = NetworkingManager.Singleton._gameState;
		}
	}

	public EGameState ConfirmationType => _state;

	public bool IsValid()
	{
		return _state != EGameState.None;
	}

	public bool HasExpired()
	{
		return _state == EGameState.TimedOut || _state == EGameState.Ended;
	}

	/// <summary>
	/// Players who are missing get int.MinValue, so any real score beats them.
	/// </summary>
	public int CalculateTieBreakerScore(uint playerNetId)
	{
		if (_gameRuntimeState.Players == null || !TryGetPlayerStateById(playerNetId, out PlayerState playerState))
		{
			return int.MinValue;
		}

		return playerState.Points;
	}

	/// <summary>
	/// A strictly greater score replaces the leader, so ties keep the earlier player. The first
	/// player is taken through the winner == 0 check even at int.MinValue. A null roster yields 0.
	/// </summary>
	public uint TieBreakWinner
	{
		get
		{
			uint winner = 0;
			int bestScore = int.MinValue;
			if (_gameRuntimeState.Players == null)
			{
				return winner;
			}

			foreach (PlayerState playerState in _gameRuntimeState.Players)
			{
				int score = CalculateTieBreakerScore(playerState.PlayerNetId);
				if (winner == 0 || score > bestScore)
				{
					winner = playerState.PlayerNetId;
					bestScore = score;
				}
			}

			return winner;
		}
	}

	public partial struct PlayerState
	{
		/// <summary>
		/// The shield absorbs one point first; otherwise health drops by one, floored at 0. Shield
		/// 0 and health 1 returns true, while shield 1 returns false.
		/// </summary>
		public bool SubtractTeamSharedHealth()
		{
			if (Shield > 0)
			{
				SetShield((byte)(Shield - 1));
				return false;
			}

			if (Health > 0)
				Health--;

			return Health == 0;
		}
	}

	public Dictionary<EMultiplayerTeam, float> teamPoints = new Dictionary<EMultiplayerTeam, float>();

	public float GetTeamPoints(EMultiplayerTeam team)
	{
		return teamPoints.TryGetValue(team, out float points) ? points : 0f;
	}

	public void ChangeTeamPoints(EMultiplayerTeam team, float change)
	{
		SetTeamPoints(team, GetTeamPoints(team) + change);
	}

	/// <summary>
	/// Clamps to 0, so ChangeTeamPoints(team, -5) on a team with 3 points stores 0.
	/// </summary>
	public void SetTeamPoints(EMultiplayerTeam team, float points)
	{
		teamPoints[team] = Mathf.Max(0f, points);
	}

	public IEnumerable<EMultiplayerTeam> GetTeamsThatArentMine(EMultiplayerTeam team)
	{
		return (RuntimeState.Players ?? Array.Empty<PlayerState>()).Select(p => p.Team).Where(t => t != team).Distinct();
	}

	/// <summary>
	/// teamIndex always gets the raw team value. The result says whether that value lies in Team_1
	/// through Team_4 inclusive.
	/// </summary>
	public bool IsNexusOwnedByATeam(NexusInstance nexus, out byte teamIndex)
	{
		teamIndex = (byte)nexus.team;
		return nexus.team >= EMultiplayerTeam.Team_1 && nexus.team <= EMultiplayerTeam.Team_4;
	}

	/// <summary>
	/// Works on the nexus reached by reference through the machine manager, not on the passed copy,
	/// so timer changes persist. A nexus that already has points is skipped. Otherwise the timer
	/// drops by dt and points spawn once it reaches 0 or below.
	/// </summary>
	public void UpdateLootNexus(NexusInstance lootNexus, float dt, float respawnDuration)
	{
		if (MachineManager.Instance == null || !MachineManager.Instance.TryGetMachineRef(lootNexus.commonInfo.myMachineId, out GenericMachineInstanceRef machineRef))
			return;

		ref NexusInstance nexus = ref machineRef.Get<NexusInstance>();
		if (nexus._hasPoints)
			return;

		nexus._pointsRefillDuration = respawnDuration;
		nexus._pointsTimer -= dt;
		if (nexus._pointsTimer <= 0f)
			nexus.SpawnPointsNow(false);
	}

	/// <summary>
	/// A player that is not found yields a default PlayerState. A null name falls back to "User"
	/// followed by the id.
	/// </summary>
	public string ReplaceActionParameters(string message, uint playerNetId, uint targetNetId = 0)
	{
		var players = RuntimeState.Players ?? Array.Empty<PlayerState>();
		PlayerState player = players.FirstOrDefault(p => p.PlayerNetId == playerNetId);
		string playerName = player.GetPlayerName() ?? $"User {playerNetId}";
		string teamName = player.Team.ToString();

		// SHOOTER and PLAYER both become the player name, and both team tokens become the team
		// enum name.
		message = message
			.Replace("{SHOOTER}", playerName)
			.Replace("{PLAYER}", playerName)
			.Replace("{SHOOTER_TEAM}", teamName)
			.Replace("{PLAYER_TEAM}", teamName);

		if (targetNetId != 0)
		{
			PlayerState target = players.FirstOrDefault(p => p.PlayerNetId == targetNetId);
			message = message.Replace("{TARGET}", target.GetPlayerName() ?? $"User {targetNetId}");
		}

		return message;
	}

	public bool ClientAsteroidsSpawned;

	public void SetDirty()
	{
		if (NetworkServer.active)
		{
			NetworkServer.SendToAll(GetRuntimeStateToSendOverNetwork());
		}
	}

	public bool TryFindPlayer(uint nexusInstanceId, out PlayerState playerState)
	{
		// Expects Players to be non-null, unlike the other lookups here.
		int index = Array.FindIndex(_gameRuntimeState.Players, ps => ps.NexusInstanceId == nexusInstanceId);
		playerState = index >= 0 ? _gameRuntimeState.Players[index] : default;
		return index >= 0;
	}
}
