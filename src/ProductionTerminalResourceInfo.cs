/*
 * Serialized references for one production terminal resource row: icon, name, count and percent
 * labels, a fill image, and colours for the unfulfilled and fulfilled states. RequireComponent
 * ensures the object carries a RectTransform.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ProductionTerminalResourceInfo : MonoBehaviour
{
	public RectTransform _xfm;

	[SerializeField]
	public Image resImage;

	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI resourceName;

	[SerializeField]
	public TextMeshProUGUI resourceCount;

	[SerializeField]
	public TextMeshProUGUI resourcePercentText;

	[SerializeField]
	public Image resourceFill;

	[Space(10f)]
	[SerializeField]
	public Color unfulfilledPrimaryColor;

	[SerializeField]
	public Color unfulfilledSecondaryColor;

	[SerializeField]
	public Color fulfilledColor;
}
