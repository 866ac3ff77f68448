public partial class MainMenuUI
{
	public NewGameUI newGameUI;

	public void Start()
	{
		if (newGameUI != null)
			newGameUI.Init(this);
	}

	public void SetSelectedLevelDefinition(LevelDefinition level)
	{
		FlowManager.instance.SetCurrentLevel(level);
	}
}
