/*
 * A Selectable that groups child Selectables along a horizontal or vertical axis, with options for
 * input acceleration and for clicking child buttons when navigation reaches them. It tracks its
 * own selection state and the index of the selected child. It also shows an indicator object and
 * tints listed graphics through StateTinter entries.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIControlGroup : Selectable
{
	[System.Serializable]
	public struct StateTinter
	{
		public Graphic Element;

		public Color SelectedColour;

		/// <summary>
		/// Private, so Unity does not serialize it inside this struct, and it is false whenever the
		/// struct is loaded.
		/// </summary>
		private bool _didInit;

		private Color _defaultColour;
	}

	public enum EDirection
	{
		Horizontal,
		Vertical
	}

	[Header("Fire Hose Code")]
	[SerializeField] private EDirection _direction;
	[SerializeField] private bool _inputAcceleration;
	[Tooltip("If the child control is a button, whether to automatically \"click\" it when it's selected.\nIf this is off players will have to select with LStick/Dpad and then press the South button.")]
	[SerializeField] private bool _clickChildButtonOnNavigation;
	[SerializeField] private Selectable[] _controls;

	[Header("Selection Indicators")]
	[SerializeField] private GameObject _controllerSelectionIndicator;
	[SerializeField] private StateTinter[] _tinting;

	private bool _isSelected;
	private int _selectedChildIndex;
	private UIMenu _uiMenu;
}
