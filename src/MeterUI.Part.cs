using UnityEngine;

public partial class MeterUI
{
	public void SetFill(float fill01)
	{
		fillBar.fillAmount = fill01;
		fillBar.color = barColor;

		bool danger = fill01 < dangerFlashThreshold;
		if (danger && !flashingDanger)
		{
			dangerStartTime = Time.time;
			onStartFlashing?.Invoke();
		}
		flashingDanger = danger;
	}
}
