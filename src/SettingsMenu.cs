using UnityEngine;

public class SettingsMenu : MonoBehaviour
{
	public GameSettingUI selectedOption;

	public void Start()
	{
		SettingsTab[] tabs = GetComponentsInChildren<SettingsTab>(true);
		foreach (SettingsTab tab in tabs)
		{
			tab.Init(() =>
			{
				foreach (SettingsTab other in tabs)
					other.Set(other == tab);
			});
		}
	}

	public void SelectOption(GameSettingUI option)
	{
		if (selectedOption != null && selectedOption != option)
			selectedOption.SetSelected(false);

		selectedOption = option;
		option.SetSelected(true);
	}
}
