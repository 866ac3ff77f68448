public partial class AsteroidsHUD
{
	public override void OnGameStarted(MultiplayerGameState gameState, MultiplayerGameLogicAsteroids logic)
	{
	}

	public override void OnGameEnded(MultiplayerGameState gameState, MultiplayerGameLogicAsteroids logic)
	{
	}

	public override void UpdateVisuals(MultiplayerGameState gameState, MultiplayerGameLogicAsteroids logic)
	{
	}
}
