using UnityEngine;

public static class ProgressionLockManager
{
	public static ItemTooltipUI MouseToolTip => Object.FindObjectOfType<ItemTooltipUI>();
}
