/*
 * Holds the canvas, sprite frames, frame rate, fade and minimum hold times, and progress values
 * for an animated save notification.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class SaveNotification : MonoBehaviour
{
	public Canvas myCanvas;

	public CanvasGroup canvasGroup;

	public RectTransform topLevelRect;

	public Sprite[] frames;

	public float frameRate;

	public Image notificationImage;

	public float fadeTime;

	public float minimumHoldTime;

	public float frameIndex;

	public bool readyToGoAway;

	public float fadeIndex;
}
