/*
 * A global event bus keyed by EVENT, with separate lists for two-argument and parameterless
 * listeners. NotifyListeners calls the two-argument listeners first, then the plain ones, each
 * group in registration order.
 */
using System;
using System.Collections.Generic;

public class EventSystem
{
	public static EventSystem current = new EventSystem();

	public Dictionary<EVENT, List<Action<object, object>>> listeners = new Dictionary<EVENT, List<Action<object, object>>>();

	public Dictionary<EVENT, List<Action>> plainListeners = new Dictionary<EVENT, List<Action>>();

	public void AddListener(EVENT eventType, Action<object, object> listener)
	{
		if (!listeners.TryGetValue(eventType, out var eventListeners))
		{
			listeners[eventType] = eventListeners = new List<Action<object, object>>();
		}
		eventListeners.Add(listener);
	}

	public void AddListener(EVENT eventType, Action listener)
	{
		if (!plainListeners.TryGetValue(eventType, out var eventListeners))
		{
			plainListeners[eventType] = eventListeners = new List<Action>();
		}
		eventListeners.Add(listener);
	}

	/// <summary>
	/// Only parameterless listeners can be removed here, and removing one that is absent does
	/// nothing.
	/// </summary>
	public void RemoveListener(EVENT eventType, Action listener)
	{
		if (plainListeners.TryGetValue(eventType, out var eventListeners))
		{
			eventListeners.Remove(listener);
		}
	}

	public void NotifyListeners(EVENT eventType, object sender, object eventParams = null)
	{
		if (listeners.TryGetValue(eventType, out var eventListeners))
		{
			// Iterating a copy lets listeners add or remove handlers during notification without
			// breaking the loop; such changes take effect on the next notify.
			foreach (var listener in eventListeners.ToArray())
			{
				listener(sender, eventParams);
			}
		}
		if (plainListeners.TryGetValue(eventType, out var plainEventListeners))
		{
			foreach (var listener in plainEventListeners.ToArray())
			{
				listener();
			}
		}
	}
}
