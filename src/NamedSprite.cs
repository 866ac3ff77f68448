using System;
using UnityEngine;

[Serializable]
public class NamedSprite
{
	public Sprite sprite;
}
