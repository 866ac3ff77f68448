/*
 * Each frame while in a game, advances the game state. Whenever the running game's logic reports
 * it can end, it sends an end-game request carrying the result.
 */
using UnityEngine;

public class MultiplayerManager : MonoBehaviour
{
	public InputHandler _inputHandler;

	public void Update()
	{
		MultiplayerGameState game = MultiplayerGameState.instance;
		if (!game.IsInGame)
			return;
		game.Update(Time.deltaTime, false);
		if (game.IsGameRunning && MultiplayerGameState.ActiveLogic.CanEndGame(game, game._timer, out MultiplayerGameState.EGameResult result, out _))
			game.SendNetworkAction(EMultiplayerActionType.RequestEndGame, result.ToString());
	}
}
