/*
 * Runs a callback after a delay in seconds by starting a coroutine on a host object that is
 * created on first use.
 */
using System;
using System.Collections;
using UnityEngine;

public class DelayedCallbackQueue : MonoBehaviour
{
	public static DelayedCallbackQueue _instance;

	public static void Invoke(Action callback, float delay)
	{
		if (_instance == null)
			_instance = new GameObject(nameof(DelayedCallbackQueue)).AddComponent<DelayedCallbackQueue>();
		_instance.StartCoroutine(Run(callback, delay));
	}

	public static IEnumerator Run(Action callback, float delay)
	{
		// WaitForSeconds uses scaled time, so timeScale stretches or pauses the wait.
		yield return new WaitForSeconds(delay);
		callback();
	}
}
