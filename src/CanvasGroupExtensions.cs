/*
 * Shows or hides a canvas group fully by setting alpha, interactability, raycast blocking and its
 * GameObject's active state together.
 */
using UnityEngine;

public static class CanvasGroupExtensions
{
	public static void ToggleActiveState(this CanvasGroup group, bool on)
	{
		group.alpha = on ? 1f : 0f;
		group.interactable = on;
		group.blocksRaycasts = on;
		group.gameObject.SetActive(on);
	}
}
