/*
 * Lays out active child RectTransforms in a horizontal row. UpdateItems rebuilds the list and sets
 * _dirty when membership changes, and RefreshLayout positions the items only when dirty or forced.
 */
using System.Collections.Generic;
using UnityEngine;

public class FastLayoutGroup : MonoBehaviour
{
	[SerializeField] public float spacing;

	public List<RectTransform> items = new List<RectTransform>();
	public bool _dirty;

	public void UpdateItems()
	{
		List<RectTransform> active = new List<RectTransform>();
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf && child is RectTransform rect)
				active.Add(rect);
		}
		// A change in order alone does not mark the layout dirty.
		if (active.Count != items.Count || !active.TrueForAll(items.Contains))
		{
			items = active;
			_dirty = true;
		}
	}

	public void RefreshLayout(bool force = false)
	{
		if (!_dirty && !force)
			return;
		_dirty = false;
		float x = 0f;
		foreach (RectTransform item in items)
		{
			// Centers each item at the running x; e.g. widths 100 and 50 with spacing 10 give
			// centers at 50 and 135.
			item.anchoredPosition = new Vector2(x + item.sizeDelta.x / 2f, item.anchoredPosition.y);
			x += item.sizeDelta.x + spacing;
		}
	}
}
