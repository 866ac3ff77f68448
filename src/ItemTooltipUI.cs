/*
 * Times how long the mouse has rested on the same interaction and sets a static flag once that
 * reaches showDelay. It uses unscaled time, so pausing does not stall the timer. A separate call
 * shows the object and its canvas only when a lock code is given and is still locked.
 */
using UnityEngine;

public class ItemTooltipUI : MonoBehaviour
{
	public enum MouseActionType
	{
		None,
		TakeFromPile
	}

	public static MouseInteraction currentMouseInteraction;
	public static bool currentTooltipActive;

	public float showDelay = 0.5f;

	public MouseInteraction _lastInteraction;
	public float _hoverStartTime;

	public void Dissable_ToolTip(string settingName, string lockCode)
	{
		bool locked = !string.IsNullOrEmpty(lockCode) && !MenuProgressionLock.Is_Unlocked(lockCode);
		GetComponentInChildren<Canvas>(true).enabled = locked;
		EnableGameObject(locked);
	}

	public void EnableGameObject(bool enable)
	{
		gameObject.SetActive(enable);
	}

	public void Update()
	{
		// Any change of interaction, including to null, restarts the timer.
		if (currentMouseInteraction != _lastInteraction)
		{
			_lastInteraction = currentMouseInteraction;
			_hoverStartTime = Time.unscaledTime;
		}
		currentTooltipActive = currentMouseInteraction != null && Time.unscaledTime - _hoverStartTime >= showDelay;
	}
}
