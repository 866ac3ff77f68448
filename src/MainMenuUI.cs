/*
 * Tracks which main menu screen is shown and raises exit and enter events when the root screen
 * changes. NewCustom counts as part of New, so moving between those two changes the screen without
 * raising events. Going back steps NewCustom to New and any other screen to MainMenu, and Close
 * resets to MainMenu before hiding the object. A static helper turns a stick or mouse vector into
 * one of four directions.
 */
using System;
using TMPro;
using UnityEngine;

public partial class MainMenuUI : MonoBehaviour
{
	public enum EScreen
	{
		MainMenu,
		New,
		NewCustom
	}

	/// <summary>
	/// Set in Awake, so it points to the MainMenuUI that woke last.
	/// </summary>
	public static MainMenuUI instance;

	public static bool delayedCanPressA = true;

	public static bool canKnowledgePanelControl = true;

	public Sound mouseSelectSound;

	public bool mouse2KeyboardSupport = true;

	public string saveVersionString => Application.version;

	public TMP_FontAsset menuFont;
	public TextureMappingOptions horizontalMapping;

	public bool IsInTransition;
	public float EnableInputTime;

	public event Action<EScreen> OnScreenEnter;
	public event Action<EScreen> OnScreenExit;

	public EScreen _currentScreen = EScreen.MainMenu;

	public EScreen CurrentScreen
	{
		get => _currentScreen;
		// Assignment goes through ChangeScreen, so setting the property raises the same events.
		set => ChangeScreen(value);
	}

	public void Awake()
	{
		instance = this;
	}

	public void ChangeScreen(EScreen screen)
	{
		EScreen previous = _currentScreen;

		if (previous == screen)
			return;

		_currentScreen = screen;

		// Example: New to NewCustom shares the root New and raises nothing; MainMenu to New raises
		// exit for MainMenu, then enter for New.
		if (GetRootScreen(previous) != GetRootScreen(screen))
		{
			OnScreenExit?.Invoke(previous);
			OnScreenEnter?.Invoke(screen);
		}
	}

	public static bool TryGetDirection4Way(Vector2 v, out Direction_4Way dir)
	{
		// The larger axis wins. Ties, exact diagonals included, go to the vertical branch, and a
		// zero vector gives None and returns false.
		if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
			dir = v.x < 0f ? Direction_4Way.Left : Direction_4Way.Right;
		else
			dir = v.y < 0f ? Direction_4Way.Down : v.y > 0f ? Direction_4Way.Up : Direction_4Way.None;
		return dir != Direction_4Way.None;
	}

	public static EScreen GetRootScreen(EScreen screen)
	{
		return screen == EScreen.NewCustom ? EScreen.New : screen;
	}

	public void ProcessBackButton()
	{
		if (_currentScreen == EScreen.MainMenu)
			return;

		PlayBackSound();
		ChangeScreen(_currentScreen == EScreen.NewCustom ? EScreen.New : EScreen.MainMenu);
	}

	public void PlayBackSound()
	{
		AudioManager.TryPlayOneShot(AudioDefines.instance.mainMenu_GoBack);
	}

	public void Close()
	{
		ChangeScreen(EScreen.MainMenu);
		// The reset runs while the object is still active, so any exit and enter events fire
		// before it is hidden.
		gameObject.SetActive(false);
	}
}
