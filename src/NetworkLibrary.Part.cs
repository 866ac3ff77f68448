/*
 * Holds connection flags for the static NetworkLibrary and lets callers run one of its public
 * static, parameterless methods by name. Invoke looks the method up by reflection and runs it at
 * once, or for a positive delay schedules InvokeAfter as a coroutine hosted on the NetworkManager
 * singleton. RunStateChange copies whether the client is active into three flags, and
 * DisconnectFromServers stops the client.
 */
using System.Collections;
using System.Reflection;
using Mirror;
using UnityEngine;

public static partial class NetworkLibrary
{
	public static bool ReconnectToggle;
	public static bool NetworkIsUsable;
	public static bool NetworkWasConnected;
	public static bool IsMainGameLoaded;
	public static bool ShowErrorDisconnectScreen;
	public static EUIScreen CurrentUIScreen;

	public static void Invoke(string methodName, float delay)
	{
		MethodInfo method = typeof(NetworkLibrary).GetMethod(methodName, BindingFlags.Public | BindingFlags.Static, null, System.Type.EmptyTypes, null);
		if (method == null)
		{
			Debug.LogError("NetworkLibrary has no method " + methodName);
			return;
		}
		// A zero or negative delay runs the method before Invoke returns; only a positive delay
		// needs NetworkManager.singleton to host the coroutine.
		if (delay <= 0f)
		{
			method.Invoke(null, null);
			return;
		}
		NetworkManager.singleton.StartCoroutine(InvokeAfter(method, delay));
	}

	public static IEnumerator InvokeAfter(MethodInfo method, float delay)
	{
		yield return new WaitForSeconds(delay);
		method.Invoke(null, null);
	}

	public static void RunStateChange()
	{
		NetworkIsUsable = NetworkClient.active;
		ReconnectToggle = NetworkClient.active;
		IsMainGameLoaded = NetworkClient.active;
	}

	public static void DisconnectFromServers()
	{
		NetworkManager.singleton.StopClient();
		NetworkIsUsable = false;
	}
}
