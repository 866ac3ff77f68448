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
		StartCoroutine(FlowManager.instance.InitializeInventoryAndPrebuiltMachines(false));
		callback?.Invoke();
	}
}
