/*
 * Drives the team HUD for a loot match. On start, it shows itself and maps each team UI slot to a
 * team, highlighting the local player's team. On each visual update, it refreshes team scores and
 * the local player's health and shield. On end, it hides. UpdateVisuals relies on the map that
 * OnGameStarted builds.
 */
using System.Collections.Generic;

public partial class LootWorldHUD
{
	public override void OnGameStarted(MultiplayerGameState gameState, MultiplayerGameLogicLoot logic)
	{
		gameObject.SetActive(true);
		EMultiplayerTeam localTeam = gameState.GetLocalPlayerState().Team;
		_uiTeamsMap = new Dictionary<EMultiplayerTeam, UIMultiplayerGamesTeam>();
		for (int i = 0; i < m_uiTeams.Length; i++)
		{
			// Slot 0 maps to team value 1, slot 1 to 2 and so on, so the enum's zero value never
			// gets a slot.
			EMultiplayerTeam team = (EMultiplayerTeam)(i + 1);
			_uiTeamsMap.Add(team, m_uiTeams[i]);
			m_uiTeams[i].InitTeam(team, team == localTeam);
		}
	}

	public override void OnGameEnded(MultiplayerGameState gameState, MultiplayerGameLogicLoot logic)
	{
		gameObject.SetActive(false);
	}

	public override void UpdateVisuals(MultiplayerGameState gameState, MultiplayerGameLogicLoot logic)
	{
		foreach (KeyValuePair<EMultiplayerTeam, int> teamScore in gameState.GetTeamScores())
		{
			// Scores for teams without a UI slot are skipped.
			if (_uiTeamsMap.TryGetValue(teamScore.Key, out UIMultiplayerGamesTeam uiTeam))
				uiTeam.UpdateVisuals(logic.Settings, teamScore.Value);
		}
		MultiplayerGameState.PlayerState localPlayer = gameState.GetLocalPlayerState();
		m_playerHealth.text = localPlayer.Health.ToString();
		m_playerShield.text = localPlayer.Shield.ToString();
	}
}
