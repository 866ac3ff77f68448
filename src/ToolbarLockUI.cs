/*
 * Mouse-interactive lock control holding an image plus its locked and unlocked sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolbarLockUI : MouseInteraction
{
	[SerializeField] private Image lockImage;
	[SerializeField] private Sprite lockedSprite;
	[SerializeField] private Sprite unlockedSprite;
}
