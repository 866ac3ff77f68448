/*
 * Fills the match-over screen for either game mode. It toggles the mode-specific panels, then
 * rebuilds the stat rows from the local player's state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class MultiplayerGamesMatchOverUI
{
    public void ShowAsteroidsEndState(MultiplayerGameState instance, MultiplayerGameLogicAsteroids asteroidsGame)
    {
        m_matchEndLoot.SetActive(false);
        m_matchEndAsteroids.SetActive(true);

        ClearStats();
        // The m\:ss format shows 125 seconds as 2:05. The hour is not part of the format, so 3725
        // seconds also shows as 2:05.
        AddStatRow(LOC_STAT_TOTAL_TIME, TimeSpan.FromSeconds(asteroidsGame.TotalGameTime).ToString(@"m\:ss"));
        AddPlayerStatRows(instance.GetLocalPlayerState());
    }

    public void ShowLootWorldEndState(MultiplayerGameState instance, MultiplayerGameLogicLoot lootWorld)
    {
        m_matchEndLoot.SetActive(true);
        m_matchEndAsteroids.SetActive(false);

        MultiplayerGameState.GameResult result = instance.LastGameResult;
        MultiplayerGameState.PlayerState localPlayer = instance.GetLocalPlayerState();
        bool hasWinner = result.HasWinningTeam;

        // Exactly one of the won, lost and no-winner panels is shown. With no winner, the team
        // visuals stay default and tints use the fallback colour.
        m_playerTeamWon.SetActive(hasWinner && localPlayer.Team == result.WinningTeam);
        m_playerTeamLost.SetActive(hasWinner && localPlayer.Team != result.WinningTeam);
        m_noWinnersOnlyLosers.SetActive(!hasWinner);
        m_winningTeamLabel.SetActive(hasWinner);

        NexusDefinition nexusDefinition = NexusDefinition.main;
        NexusDefinition.TeamVisuals winningVisuals = hasWinner && nexusDefinition != null ? nexusDefinition.GetTeamVisuals(result.WinningTeam) : default;
        foreach (Image icon in m_winningTeamIcons)
        {
            icon.gameObject.SetActive(hasWinner);
            icon.sprite = winningVisuals.Icon;
        }
        foreach (Graphic graphic in m_winningTeamTintPrimary)
            graphic.color = hasWinner ? winningVisuals.PrimaryColour : m_tintColourWhenNoWinner;

        ClearStats();
        AddStatRow(LOC_STAT_TOTAL_TIME, TimeSpan.FromSeconds(result.Duration).ToString(@"m\:ss"));
        Dictionary<EMultiplayerTeam, int> teamScores = instance.GetTeamScores();
        // A team with no entry in the score table shows 0.
        AddStatRow(LOC_STAT_TEAM_POINTS, (teamScores.TryGetValue(localPlayer.Team, out int teamPoints) ? teamPoints : 0).ToString());
        AddPlayerStatRows(localPlayer);
    }

    public void AddPlayerStatRows(MultiplayerGameState.PlayerState playerState)
    {
        AddStatRow(LOC_STAT_PLAYER_POINTS, playerState.Points.ToString());
        AddStatRow(LOC_STAT_SHOTS, playerState.ShotsFired.ToString());
        AddStatRow(LOC_STAT_HITS, playerState.ShotsHit.ToString());
        // Mathf.Max guards the division: 0 shots shows 0%, and 2 hits from 3 shots gives 66.7,
        // rounded to 67%.
        AddStatRow(LOC_STAT_ACCURACY, Mathf.RoundToInt(100f * playerState.ShotsHit / Mathf.Max(1, playerState.ShotsFired)) + "%");
    }
}
