/*
 * Serializable pairing of an item name with a sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class NamedSprite
{
	public string itemName;
	public Sprite sprite;
}
