/*
 * Connects the main menu to the new game panel and to FlowManager at start, and passes a chosen
 * level on to FlowManager.
 */
using UnityEngine;

public partial class MainMenuUI
{
	public NewGameUI newGameUI;

	public GameObject multiplayerButton;

	public void Start()
	{
		if (newGameUI != null)
			newGameUI.Init(this);

		FlowManager.instance.ToggleShowMultiplayer();
		// The button's visibility is read after the toggle, so it shows the toggled state.
		multiplayerButton.SetActive(FlowManager.instance.showMultiplayerMenus);
	}

	public void SetSelectedLevelDefinition(LevelDefinition level)
	{
		FlowManager.instance.SetCurrentLevel(level);
	}
}
