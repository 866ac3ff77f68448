/*
 * Holds on and off tip buttons and a graphics group whose write-only flag tints all its graphics
 * grey or white.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class ToggleUI
{
	public Button onOptionTip;
	public Button offOptionTip;
	[SerializeField] public UIComponents m_uiComponents;

	[System.Serializable]
	public class UIComponents
	{
		public Graphic[] graphics;

		public bool ColorIsDisabled
		{
			set
			{
				foreach (Graphic graphic in graphics)
					graphic.color = value ? Color.grey : Color.white;
			}
		}
	}
}
