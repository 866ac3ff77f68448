/*
 * Global registry of components that have a tooltip. AttachTooltip skips null and already-listed
 * components, so each is listed at most once.
 */
using System.Collections.Generic;
using UnityEngine;

public static class HintTooltip
{
	public static readonly List<Component> attached = new List<Component>();

	public static void AttachTooltip(params Component[] targets)
	{
		foreach (var target in targets)
		{
			if (target != null && !attached.Contains(target))
				attached.Add(target);
		}
	}

	public static void RemoveTooltip(Component target)
	{
		// Removing a component that is not listed leaves the list unchanged.
		attached.Remove(target);
	}
}
