/*
 * Starts a fresh game session from FlowManager's new-game settings.
 */
using System;
using UnityEngine;

public class StateManager : MonoBehaviour
{
	public static StateManager GetStateManager()
	{
		return FindObjectOfType<StateManager>();
	}

	public void InitializeNewGame(Action callback)
	{
		FlowManager.instance._saveToLoad = null;
		// The time uses hyphens, which keeps colons out of the save name.
		SaveState.instance = new SaveState { name = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"), gameModeSettings = FlowManager.instance._newGameSettingsOverride };
		StartCoroutine(FlowManager.instance.InitializeInventoryAndPrebuiltMachines(false));
		// StartCoroutine returns at the coroutine's first yield, so this callback can run before
		// setup finishes.
		callback?.Invoke();
	}
}
