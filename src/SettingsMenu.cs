/*
 * Wires up settings tabs so that choosing one activates only that tab. It lays out each tab's
 * options, loads them from PlayerPrefs, and tracks a single selected option.
 */
using UnityEngine;

public class SettingsMenu : MonoBehaviour
{
	public GameSettingUI selectedOption;

	public void Start()
	{
		SettingsTab[] tabs = GetComponentsInChildren<SettingsTab>(true);
		foreach (SettingsTab tab in tabs)
		{
			// Each lambda captures its own tab, so clicking any tab turns it on and every other
			// tab off.
			tab.Init(() =>
			{
				foreach (SettingsTab other in tabs)
					other.Set(other == tab);
			});
			tab.RefreshLayout(tab.GetComponentsInChildren<GameSettingUI>(true));
			tab.SetFirstSelected();
			foreach (GameSettingUI option in tab.options)
				option.RefreshValueFromPlayerPrefs();
		}
	}

	public void SelectOption(GameSettingUI option)
	{
		// Deselects the previous option only when it differs; option must not be null.
		if (selectedOption != null && selectedOption != option)
			selectedOption.SetSelected(false);

		selectedOption = option;
		option.SetSelected(true);
	}

	public static void SetMusicVolume(SettingsOptions option, float volume)
	{
		// The option argument is not used.
		MusicManager.instance.musicEvent.setVolume(volume);
	}

	public static void SetTerrainTextureQuality(SettingsOptions option, string quality)
	{
		// Sends a notification with no payload; the quality string is not used here.
		EventSystem.current.NotifyListeners(EVENT.TerrainTextureQualityChanged, null);
	}
}
