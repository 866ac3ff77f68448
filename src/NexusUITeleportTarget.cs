/*
 * Serialized references and row state for one fast-travel target: name and distance labels, a
 * teleport progress bar, a "you are here" label and a power indicator. It keeps the target's nexus
 * instance id, callbacks that receive the row itself, and fields for the default colours of both
 * labels.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class NexusUITeleportTarget : MonoBehaviour
{
	[SerializeField]
	public MouseInteraction _mouseInteraction;

	[SerializeField]
	public Image _altRowBackground;

	[SerializeField]
	public Image _selectionHighlight;

	[SerializeField]
	public Image _teleportProgressBar;

	[SerializeField]
	public TextMeshProUGUI _nexusName;

	[SerializeField]
	public TextMeshProUGUI _nexusDistance;

	[SerializeField]
	public TextMeshProUGUI _youAreHereIndicator;

	[SerializeField]
	public GameObject _powerIndicator;

	[SerializeField]
	[Tooltip("Will update both the nexus Name and Distance labels' colour to this value when there's not enough charge to fast travel")]
	public Color _colourWhenCannotTeleport;

	public uint _nexusInstanceId;

	private Action<NexusUITeleportTarget> _onSelected;

	private Action<NexusUITeleportTarget> _onDeselected;

	public Color _nameDefaultColour;

	public Color _distanceDefaultColour;
}
