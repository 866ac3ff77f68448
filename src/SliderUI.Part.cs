/*
 * Fills the slider's minimum, maximum and neutral labels.
 */
using TMPro;
using UnityEngine.UI;

public partial class SliderUI
{
	public Button decrementButton;
	public Button incrementButton;
	public Image _switchOff;
	public TextMeshProUGUI SliderTickLabel;
	public TextMeshProUGUI minLabel;
	public TextMeshProUGUI maxLabel;
	public float MinSliderDisplayValue;
	public float MaxSliderDisplayValue;
	public bool SkipNavOnOtherValuesThanMinMaxDefault;
	public string MinSlider_Label;
	public string MaxSlider_Label;
	public string NeutralSlider_Label;

	public void LabelInit()
	{
		// An empty label key shows the display value as number text, otherwise the key is
		// localized. An empty neutral label leaves the tick text blank.
		minLabel.text = string.IsNullOrEmpty(MinSlider_Label) ? MinSliderDisplayValue.ToString() : MinSlider_Label.ToLocalized();
		maxLabel.text = string.IsNullOrEmpty(MaxSlider_Label) ? MaxSliderDisplayValue.ToString() : MaxSlider_Label.ToLocalized();
		SliderTickLabel.text = string.IsNullOrEmpty(NeutralSlider_Label) ? string.Empty : NeutralSlider_Label.ToLocalized();
	}
}
