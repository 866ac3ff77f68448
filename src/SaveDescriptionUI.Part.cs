/*
 * Switches a save entry between highlighted and normal looks across its label, the optional Image
 * on xfm, and its detail graphics.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class SaveDescriptionUI
{
	public Color highlightColor;

	public void ToggleHighlight(bool isOn)
	{
		bool custom = mySave != null && mySave.isCustomGame;
		// When off, custom-game saves get the custom header color and other saves the default; a
		// null mySave counts as not custom.
		labelBackground.color = isOn ? highlightColor : (custom ? backgroundCustomHeader : labelBackgroundColor);
		Image highlight = xfm.GetComponent<Image>();
		if (highlight != null)
		{
			highlight.enabled = isOn;
		}
		for (int i = 0; i < detailGraphics.Length; i++)
		{
			detailGraphics[i].color = isOn ? detailHighlightColor : detailColor;
		}
	}

	public void RefreshHighlightState()
	{
		// Reapplies the look that matches the current hover state.
		ToggleHighlight(isHovered);
	}

	public bool CanPressControllerY()
	{
		return useController;
	}
}
