/*
 * List row for a nexus in the laser games tab. Init copies the nexus id, team and name into the
 * row and sends left clicks to the tab, while the other methods toggle interaction, selection
 * highlight, distance label and team icon.
 */
using UnityEngine.UI;

public partial class NexusUINexusListEntry
{
	public Button _button;

	public MachineInstanceRef<NexusInstance> NexusInstance;

	public EMultiplayerTeam _selectedTeam;

	public void Init(MachineInstanceRef<NexusInstance> nexusInstance, NexusUILaserGamesTab tab, NexusUI nexusUI)
	{
		NexusInstance = nexusInstance;
		_nexusInstanceId = nexusInstance.instanceId;
		_selectedTeam = nexusInstance.Get().team;
		_nexusName.text = nexusInstance.Get().displayName;
		_mouseInteraction.mouseLeftClickCallback = () => tab.SelectNexusEntryWithAudio(this);
	}

	public void Clear()
	{
		NexusInstance = default;
	}

	/// <summary>
	/// The icon reflects _selectedTeam, which Init seeds from the nexus's current team.
	/// </summary>
	public void ConfirmTeam()
	{
		_teamIcon.sprite = NexusDefinition.main.GetIconForTeam(_selectedTeam);
	}

	public void SetUsable(bool isUsable)
	{
		_mouseInteraction.SetEnabled(isUsable);
	}

	public void DisplayNameCentered()
	{
		_nexusDistance.gameObject.SetActive(false);
	}

	public void SetSelected(bool isSelected)
	{
		_isSelected = isSelected;
		_selectionHighlight.enabled = isSelected;
	}

	public void SetMatchUsedTeamIndicatorVisibility(bool isVisible)
	{
		_teamIcon.gameObject.SetActive(isVisible);
	}
}
