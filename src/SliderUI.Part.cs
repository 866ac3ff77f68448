using UnityEngine.UI;

public partial class SliderUI
{
	public Button decrementButton;
	public Button incrementButton;
	public Image _switchOff;
}
