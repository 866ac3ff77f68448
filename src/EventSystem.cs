using System;
using System.Collections.Generic;

public class EventSystem
{
	public static EventSystem current = new EventSystem();

	public Dictionary<EVENT, List<Action<object, object>>> listeners = new Dictionary<EVENT, List<Action<object, object>>>();

	public void AddListener(EVENT eventType, Action<object, object> listener)
	{
		if (!listeners.TryGetValue(eventType, out var eventListeners))
		{
			listeners[eventType] = eventListeners = new List<Action<object, object>>();
		}
		eventListeners.Add(listener);
	}

	public void NotifyListeners(EVENT eventType, object sender, object eventParams = null)
	{
		if (listeners.TryGetValue(eventType, out var eventListeners))
		{
			foreach (var listener in eventListeners.ToArray())
			{
				listener(sender, eventParams);
			}
		}
	}
}
