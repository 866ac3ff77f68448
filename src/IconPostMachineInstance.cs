/// <summary>
/// Logic machine instance holding one flag that each command call flips.
/// </summary>
public class IconPostMachineInstance : LogicMachineInstance
{
	public bool targetToggled;

	public void CommandTargetToToggle()
	{
		targetToggled = !targetToggled;
	}
}
