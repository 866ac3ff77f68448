/*
 * Part of GameData listing multiplayer game definitions and start sounds, and resolving a game
 * definition by ID or from network info.
 */
using UnityEngine;

public partial class GameData
{
	public GameDataGroup<MultiplayerGameData> multiplayerGames = new GameDataGroup<MultiplayerGameData>();
	public AudioClip[] GameStartSounds = new AudioClip[0];

	public MultiplayerGameData GetGameInfo(int gameId)
	{
		return multiplayerGames.AllContainedSOs.Find(g => g.UniqueId == gameId);
	}

	public MultiplayerGameData GetGameInfoFromNetwork(MultiplayerGameInfo info, out bool fromNetworkData)
	{
		int gameId = 0;
		// Network data is used only when it is present, parses as an int and names a known game;
		// e.g. "abc" or an unknown ID falls back to the active game ID.
		fromNetworkData = info != null && int.TryParse(info.data, out gameId) && GetGameInfo(gameId) != null;
		return fromNetworkData ? GetGameInfo(gameId) : GetGameInfo(MultiplayerGameState.instance._activeGameId);
	}
}
