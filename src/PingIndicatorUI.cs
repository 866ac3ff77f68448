/*
 * Fills one ping indicator with the owner and target names, the target icon, a remaining-duration
 * slider value and the distance, then sets its width to fit the longer name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PingIndicatorUI : MonoBehaviour
{
	// ### Instance Properties ###
	public RectTransform RectXfm;
	public CanvasGroup   GetCanvasGroup;

	[SerializeField] public                Image                _hitTargetIcon;
	[SerializeField] public TextMeshProUGUI _sourcePlayerNameText;
	[SerializeField] public TextMeshProUGUI _hitTargetNameText;

	[SerializeField] public TextMeshProUGUI _distanceText;

	[SerializeField] public float _iconWidth;
	[SerializeField] public float _minWidth;

	[SerializeField] public Slider _durationRemaining;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Set(string pingOwnerName, string targetName, Sprite targetIcon, float distanceFromPlayer, float durationRemaining, Color uiColor)
	{
		_sourcePlayerNameText.text = pingOwnerName;
		_hitTargetNameText.text    = targetName;
		_hitTargetIcon.sprite      = targetIcon;

		_durationRemaining.value = durationRemaining;

		// For preferred widths 100 and 50 with _minWidth 120, the candidates are 140, 150 and 120,
		// so the width is 150.
		var textWidth = Mathf.Max(60 + (_sourcePlayerNameText.preferredWidth * 0.8f),
									   110 + (_hitTargetNameText.preferredWidth * 0.8f),
									   _minWidth);

		RectXfm.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
									   textWidth);

		// One decimal then M, so 12.34 shows as 12.3M.
		_distanceText.text = $"{distanceFromPlayer.ToString("F1")}M";
	}
}
