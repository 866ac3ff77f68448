/*
 * Tracks connection state and multiplayer game state for the networking layer. The singleton
 * carries connecting and disconnect flags plus a lazily created game state, and static
 * dictionaries map game ids and player net ids to game states. Rule-set strings from the server
 * are parsed into the active rule table. PlayerCache builds a fresh name-to-player map from the
 * server's spawned objects on every read.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public partial class NetworkingManager
{
	public static NetworkingManager Singleton { get; } = new NetworkingManager();

	public const char SPLIT_V = '|';

	public static readonly Dictionary<int, MultiplayerGameState> Games = new Dictionary<int, MultiplayerGameState>();

	public static readonly Dictionary<uint, MultiplayerGameState> PerPlayerGameState = new Dictionary<uint, MultiplayerGameState>();

	public static float GameLaunchInitializedRealTime = -1;

	public static bool GameIsRunning => MultiplayerGameState.instance != null && MultiplayerGameState.instance.IsGameRunning;

	public static bool IsOffline => !NetworkClient.active;

	public bool IsConnecting;

	public bool IsComingBackFromDisconnect;

	public string lastDisconnectReason;

	public long InputActionsQueuedFromTick;

	public int MinimumTickActionsMayBeRunAt = 2;

	MultiplayerGameState gameState;

	public MultiplayerGameState _gameState
	{
		// Created on first read, so _gameState never returns null.
		get => gameState ??= new MultiplayerGameState();
		set => gameState = value;
	}

	public void PlayerDisconnect(string reason)
	{
		lastDisconnectReason = reason;
		Debug.Log("Disconnected: " + reason);
		NetworkLibrary.DisconnectFromServers();
		IsConnecting = false;
	}

	public void LeaveGame()
	{
		if (_gameState.IsInGame)
		{
			_gameState.RequestEndGameEarly();
		}
	}

	/// <summary>
	/// An unknown id yields a new server game state that is not added to Games, so each such call
	/// builds another one.
	/// </summary>
	public static MultiplayerGameState GetGameStateInstance(int gameId, uint playerNetId)
	{
		if (!Games.TryGetValue(gameId, out MultiplayerGameState gameState))
		{
			gameState = new MultiplayerGameState(MultiplayerGameState.GameStateType.Server, gameId, playerNetId);
		}

		return gameState;
	}

	/// <summary>
	/// Entry 0 is skipped, and each later entry must be name=bool. For example, "x|a=true|b=no"
	/// sets only a and returns true; the result is true when at least one rule was applied.
	/// </summary>
	public static bool TryReceiveRuleSetFromServer(string data)
	{
		bool received = false;
		string[] entries = data.Split(SPLIT_V);
		for (int i = 1; i < entries.Length; ++i)
		{
			string[] rule = entries[i].Split('=');
			if (rule.Length == 2 && bool.TryParse(rule[1], out bool enabled))
			{
				RuleSystem.instance.ActiveRules.enabledRules[rule[0]] = enabled;
				received = true;
			}
		}

		return received;
	}
}

public partial class NetworkingManager
{
	public System.Collections.Generic.Dictionary<string, NetworkedPlayer> PlayerCache
	{
		get
		{
			var cache = new System.Collections.Generic.Dictionary<string, NetworkedPlayer>();
			foreach (NetworkIdentity identity in NetworkServer.spawned.Values)
			{
				NetworkedPlayer player = identity.GetComponent<NetworkedPlayer>();
				if (player != null)
				{
					// Players with the same display name collide, and the one enumerated later
					// wins.
					cache[identity.GetDisplayName()] = player;
				}
			}
			return cache;
		}
	}
}
