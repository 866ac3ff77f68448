/*
 * Pools components by prefab. Get reuses a deactivated instance of that prefab if one is still
 * alive, and otherwise instantiates a new one and records which prefab it came from. Release
 * deactivates an instance and pushes it onto its prefab's free stack.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MemoryPools
{
	public static readonly Dictionary<Component, Stack<Component>> freeByPrefab = new Dictionary<Component, Stack<Component>>();
	public static readonly Dictionary<Component, Component> prefabByInstance = new Dictionary<Component, Component>();

	public static T Get<T>(T prefab) where T : Component
	{
		if (freeByPrefab.TryGetValue(prefab, out Stack<Component> free))
		{
			while (free.Count > 0)
			{
				Component pooled = free.Pop();
				// Pooled objects destroyed after release compare equal to null under Unity, so
				// they are thrown away here.
				if (pooled != null)
				{
					pooled.gameObject.SetActive(true);
					return (T)pooled;
				}
			}
		}
		T instance = Object.Instantiate(prefab);
		prefabByInstance[instance] = prefab;
		return instance;
	}

	public static void Release<T>(T instance) where T : Component
	{
		instance.gameObject.SetActive(false);
		// Instances that Get did not create are only deactivated and are never pooled.
		if (!prefabByInstance.TryGetValue(instance, out Component prefab))
			return;
		if (!freeByPrefab.TryGetValue(prefab, out Stack<Component> free))
			freeByPrefab[prefab] = free = new Stack<Component>();
		free.Push(instance);
	}
}
