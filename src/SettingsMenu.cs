using UnityEngine;

public class SettingsMenu : MonoBehaviour
{
	public GameSettingUI selectedOption;

	public void SelectOption(GameSettingUI option)
	{
		if (selectedOption != null && selectedOption != option)
			selectedOption.SetSelected(false);

		selectedOption = option;
		option.SetSelected(true);
	}
}
