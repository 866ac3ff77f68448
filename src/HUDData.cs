/*
 * Serializable flags, each hiding one HUD element when true; all default to false.
 */
using System;

[Serializable]
public class HUDData
{
	public bool HideInteractionHints;
	public bool HideToolbarUI;
	public bool HideBatteryUI;
	public bool HideActiveToolUI;
	public bool HidePlayerStatusUI;
	public bool HideSubtitlesUI;
	public bool HideObjectivesUI;
	public bool HidePausePromptUI;
}
