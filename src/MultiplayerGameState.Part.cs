using System.Collections.Generic;
using Mirror;

public partial class MultiplayerGameState
{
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
			NetworkingManager.Games[key] = this;
		}
	}

	public int CalculateTieBreakerScore(uint playerNetId)
	{
		if (_gameRuntimeState.Players == null || !TryGetPlayerStateById(playerNetId, out PlayerState playerState))
		{
			return int.MinValue;
		}

		return playerState.Points;
	}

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
}
