/*
 * Abstract game-mode data for System.Text.Json, with type discriminators for the asteroid and loot
 * modes.
 */
using System.Linq;
using Mirror;

[System.Text.Json.Serialization.JsonDerivedType(typeof(MultiplayerGameAsteroids), "Asteroids")]
[System.Text.Json.Serialization.JsonDerivedType(typeof(MultiplayerGameLoot), "Loot")]
public abstract partial class MultiplayerGameData
{
	/// <summary>
	/// A None result does nothing. Otherwise the local player is sent home only if it is in this
	/// game id. The end-of-game hook runs only on an active server and only for HomeNowAndEndGame.
	/// </summary>
	public void ReturnHome(int gameId, EMultiplayerExitResult exitResult)
	{
		if (exitResult == EMultiplayerExitResult.None)
			return;

		NetworkedPlayer localPlayer = NetworkLibrary.LocalPlayer;
		if (localPlayer != null && localPlayer.currentGameId == gameId)
		{
			localPlayer.inGame = false;
			localPlayer.currentGameId = 0;
			localPlayer.insideHomebase = true;
		}

		if (exitResult == EMultiplayerExitResult.HomeNowAndEndGame && NetworkServer.active)
			MultiplayerGameState.ActiveLogic?.OnGameEnded(this);
	}

	public bool UsesTeams => !CanBePlayedAlone;

	public bool DoesTeamFit(params EMultiplayerTeam[] teams)
	{
		return !UsesTeams || NexusDefinition.main.teamNexuses.Any(nexus => teams.Contains(nexus.team));
	}
}
