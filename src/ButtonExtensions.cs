/*
 * Button extension methods that play the main menu click sound or the go-back sound; the button
 * argument itself is not read.
 */
using UnityEngine.UI;

public static class ButtonExtensions
{
	public static void PlayMouseClickUI(this Button button)
	{
		AudioManager.TryPlayOneShot(AudioDefines.instance.mainMenu_ClickOption);
	}

	public static void PlayMouseClickBackUI(this Button button)
	{
		AudioManager.TryPlayOneShot(AudioDefines.instance.mainMenu_GoBack);
	}
}
