/*
 * Plays a looping sprite animation on a canvas, then fades it out once readyToGoAway is set and
 * the minimum hold time has passed.
 */
using UnityEngine;

public partial class SaveNotification
{
	public static SaveNotification instance;

	public void Awake()
	{
		instance = this;
	}

	public void Show()
	{
		frameIndex = 0f;
		fadeIndex = 0f;
		readyToGoAway = false;
		canvasGroup.alpha = 1f;
		myCanvas.enabled = true;
	}

	public void Update()
	{
		if (!myCanvas.enabled)
		{
			return;
		}
		// Unscaled time keeps it animating while the game is paused.
		frameIndex += Time.unscaledDeltaTime * frameRate;
		if (frames.Length > 0)
		{
			notificationImage.sprite = frames[(int)frameIndex % frames.Length];
		}
		// With frameRate 12 and minimumHoldTime 2, fading waits until frameIndex reaches 24.
		if (!readyToGoAway || frameIndex < minimumHoldTime * frameRate)
		{
			return;
		}
		fadeIndex += Time.unscaledDeltaTime;
		// With fadeTime 0.5, alpha is 0.5 after 0.25 s; a fadeTime of 0 or less hides at once.
		canvasGroup.alpha = fadeTime > 0f ? 1f - fadeIndex / fadeTime : 0f;
		if (canvasGroup.alpha <= 0f)
		{
			myCanvas.enabled = false;
		}
	}
}
