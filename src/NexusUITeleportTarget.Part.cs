/*
 * Row for a fast-travel destination. Init makes a click select the row, a press start the tab's
 * teleport timer and a release stop it. Update fills the progress bar while this row's teleport is
 * running.
 */
using UnityEngine.UI;

public partial class NexusUITeleportTarget
{
	public Button _button;

	public MachineInstanceRef<NexusInstance> _nexus;

	public NexusUIFastTravelTab _tab;

	public bool TargetCanTeleportToMe => MenuSystem.openMachine.Get<NexusInstance>().CanTeleportFromHere();

	public void Init(MachineInstanceRef<NexusInstance> nexus, NexusUIFastTravelTab tab)
	{
		_nexus = nexus;
		_tab = tab;
		_nexusInstanceId = nexus.instanceId;
		_nexusName.text = nexus.Get().displayName;
		_mouseInteraction.mouseLeftClickCallback = () => tab.SelectTeleportTargetWithAudio(this);
		_mouseInteraction.mouseDownCallback = () => tab.TryToStartTeleport(_nexusInstanceId);
		_mouseInteraction.mouseUpCallback = tab.StopTeleportTimer;
	}

	public void SetSelected(bool isSelected)
	{
		_selectionHighlight.enabled = isSelected;
	}

	public void Update()
	{
		// The row counts as teleporting when the tab consumes the back button and its selected id
		// is this row's. Once the normalised timer reaches 1, the timer is stopped before
		// TeleportNow runs.
		bool isTeleporting = _tab.DoesConsumeBackButton() && _tab.SelectedTeleportId == _nexusInstanceId;
		_teleportProgressBar.fillAmount = isTeleporting ? _tab.NormalisedTeleportTimer : 0f;
		if (isTeleporting && _tab.NormalisedTeleportTimer >= 1f)
		{
			_tab.StopTeleportTimer();
			_tab.TeleportNow();
		}
	}
}
