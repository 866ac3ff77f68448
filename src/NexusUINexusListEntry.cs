/*
 * Serialized references and row state for one entry in a nexus list: mouse handling, an
 * alternating row background, a selection highlight, name and distance labels, an active toggle, a
 * lock indicator and team-cycling buttons. The entry also keeps the nexus instance id it shows, a
 * selection flag, and callbacks that receive the entry itself.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class NexusUINexusListEntry : MonoBehaviour
{
	[SerializeField]
	public MouseInteraction _mouseInteraction;

	[SerializeField]
	public Image _altRowBackground;

	[SerializeField]
	public Image _selectionHighlight;

	[SerializeField]
	public TextMeshProUGUI _nexusName;

	[SerializeField]
	public TextMeshProUGUI _nexusDistance;

	[SerializeField]
	public ToggleUI _isActiveToggle;

	[SerializeField]
	public GameObject _lockedIndicator;

	[Header("Team")]
	[SerializeField]
	public Image _teamIcon;

	[SerializeField]
	public MouseInteraction _buttonPrevTeam;

	[SerializeField]
	public MouseInteraction _buttonNextTeam;

	[Header("Used/Unused Tinting")]
	[Tooltip("All elements to be tinted when a nexus is used or not used in matches.\nNOTE the Used colour is the default one set in the prefab.")]
	[SerializeField]
	public GraphicTinter[] _tintedElements;

	public uint _nexusInstanceId;

	public bool _isSelected;

	private Action<NexusUINexusListEntry> _onSelected;

	private Action<NexusUINexusListEntry> _onDeselected;

	/// <summary>
	/// Colour set for one graphic, with unused and selected colours plus a stored default colour.
	/// </summary>
	[Serializable]
	public struct GraphicTinter
	{
		public Graphic Element;

		public Color UnusedColour;

		public Color SelectedColour;

		public Color _defaultColour;
	}
}
