/*
 * Fixed opaque UI colours given as normalized RGBA values. They are static readonly fields because
 * a Color struct cannot be declared const.
 */
using UnityEngine;

public static class ColorLib
{
	public static readonly Color TextColor = new Color(0.89f, 0.87f, 0.82f, 1f);
	public static readonly Color RedStatus = new Color(0.91f, 0.25f, 0.2f, 1f);
	public static readonly Color YellowStatusWarning = new Color(0.99f, 0.75f, 0.08f, 1f);
	public static readonly Color LightBlueWhenDisabled = new Color(0.51f, 0.62f, 0.7f, 1f);
	public static readonly Color COLOR_OPENLORE_HIGHLIGHTED = new Color(1f, 0.83f, 0.13f, 1f);
}
