/*
 * Asset holding an item's index, name localization key and placeholder flag.
 */
using UnityEngine;

public class KeyItemData : UniqueIdScriptableObject
{
	public int index;
	public string nameLocKey;
	public bool isPlaceholder;
}
