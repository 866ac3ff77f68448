/*
 * Exposes a RectTransform field, div, assignable in the Unity inspector.
 */
using UnityEngine;

public partial class RadialMenuButtonUI
{
	[SerializeField] public RectTransform div;
}
