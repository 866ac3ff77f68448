/*
 * Checks a fill image every frame and raises onStartFlashing once, recording the time, when the
 * fill first drops below dangerFlashThreshold. It fires again only after the fill has returned to
 * or above the threshold.
 */
using UnityEngine;
using UnityEngine.UI;


public class MeterUI : MonoBehaviour
{
	[SerializeField]
	public Image fillBar;
	[SerializeField]
	public Color barColor;
	[SerializeField]
	public Gradient flashTransition;
	[SerializeField]
	public Gradient dangerFlashGradient;
	[SerializeField]
	public float dangerFlashDuration;
	[Range(0.0f,1.0f)]
	[SerializeField]
	public float dangerFlashThreshold;
	public OnStartFlashing onStartFlashing;
	public bool flashingDanger;
	public float dangerStartTime;
	public delegate void OnStartFlashing();

	public void Update()
	{
		// The comparison is strict: with a threshold of 0.25, a fill of 0.25 is not danger, but
		// 0.24 is.
		bool danger = fillBar.fillAmount < dangerFlashThreshold;
		if (danger && !flashingDanger)
		{
			dangerStartTime = Time.time;
			onStartFlashing?.Invoke();
		}
		flashingDanger = danger;
	}
}
