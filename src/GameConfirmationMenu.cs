public class GameConfirmationMenu : UIMenu
{
	public NexusUI _nexusUI;

	public void Open(NexusUI nexusUI)
	{
		_nexusUI = nexusUI;
		OnOpen();
	}

	public void Confirm()
	{
		OnClose();
		_nexusUI.TryCancellingActiveGame();
	}
}
