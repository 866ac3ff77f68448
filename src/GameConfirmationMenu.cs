/// <summary>
/// Menu that stores the NexusUI and the requested game-state type on Open, then on Confirm closes
/// itself and asks NexusUI to cancel the active game.
/// </summary>
public class GameConfirmationMenu : UIMenu
{
	public NexusUI _nexusUI;

	public MultiplayerGameState.EGameState _confirmationType;

	public void Open(NexusUI nexusUI, MultiplayerGameState.EGameState confirmationType)
	{
		_nexusUI = nexusUI;
		_confirmationType = confirmationType;
		OnOpen();
	}

	public void Confirm()
	{
		OnClose();
		_nexusUI.TryCancellingActiveGame();
	}
}
