public partial class LootWorldHUD
{
	public override void OnGameStarted(MultiplayerGameState gameState, MultiplayerGameLogicLoot logic)
	{
	}

	public override void OnGameEnded(MultiplayerGameState gameState, MultiplayerGameLogicLoot logic)
	{
	}

	public override void UpdateVisuals(MultiplayerGameState gameState, MultiplayerGameLogicLoot logic)
	{
	}
}
