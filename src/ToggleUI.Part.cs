using UnityEngine.UI;

public partial class ToggleUI
{
	public Button onOptionTip;
	public Button offOptionTip;
}
