/*
 * Partial HUD that shows itself while an asteroids game runs, hides when the game ends, and
 * refreshes the score, wave name and countdown text from the logic.
 */
using UnityEngine;

public partial class AsteroidsHUD
{
	public override void OnGameStarted(MultiplayerGameState gameState, MultiplayerGameLogicAsteroids logic)
	{
		gameObject.SetActive(true);
	}

	public override void OnGameEnded(MultiplayerGameState gameState, MultiplayerGameLogicAsteroids logic)
	{
		gameObject.SetActive(false);
	}

	public override void UpdateVisuals(MultiplayerGameState gameState, MultiplayerGameLogicAsteroids logic)
	{
		m_asteroidsScore.text = logic.Score.ToString();
		m_asteroidsWaveName.text = string.Format(LOC_WAVE_NAME, logic.CurrentDisplayWave);
		// The countdown rounds up, so 2.1 seconds left displays as 3.
		m_nextWaveCountdown.text = string.Format(LOC_NEXT_WAVE_STARTING_MESSAGE, Mathf.CeilToInt(logic.WaveCountdown));
	}
}
