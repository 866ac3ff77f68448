/*
 * Each read scans all tooltip components, inactive included; first found or null.
 */
using System.Linq;
using UnityEngine;

public static class ProgressionLockManager
{
	public static ItemTooltipUI MouseToolTip => Object.FindObjectsOfType<ItemTooltipUI>(true).FirstOrDefault();
}
