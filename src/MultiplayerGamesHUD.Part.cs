/*
 * Each frame, picks up a newly running game and drives the asteroid and loot UIs through start,
 * per-frame update and end steps. Drive acts only on the UI whose logic type matches the active
 * logic.
 */
using UnityEngine;

public partial class MultiplayerGamesHUD
{
	public MultiplayerGameState _game;

	public void Update()
	{
		if (NetworkLibrary.LocalPlayer == null)
			return;
		MultiplayerGameLogic logic = MultiplayerGameState.ActiveLogic;
		if (_game == null && MultiplayerGameState.instance.IsGameRunning)
		{
			_game = MultiplayerGameState.instance;
			m_activeGame.SetActive(true);
			Drive(m_asteroids, logic, 0);
			Drive(m_lootWorld, logic, 0);
		}
		if (_game == null)
			return;
		// Uses step 1 while the game runs. Once it stops, step 2 ends the UIs, shows the
		// match-over panel (created once and reused) and clears _game, so a later game can be
		// picked up.
		int step = _game.IsGameRunning ? 1 : 2;
		Drive(m_asteroids, logic, step);
		Drive(m_lootWorld, logic, step);
		if (step == 1)
			return;
		m_activeGame.SetActive(false);
		_matchOverInstance ??= Instantiate(m_gameOverUIPrefab, transform);
		_matchOverInstance.Show(_game, logic);
		_game = null;
	}

	public void Drive<T>(MultiplayerGameUI<T> ui, MultiplayerGameLogic logic, int step) where T : MultiplayerGameLogic
	{
		if (!(logic is T typed))
			return;
		if (step == 0)
			ui.OnGameStarted(_game, typed);
		else if (step == 1)
			ui.UpdateVisuals(_game, typed);
		else
			ui.OnGameEnded(_game, typed);
	}
}
