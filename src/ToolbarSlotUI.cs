/*
 * Inspector-set references for one toolbar slot: the resource icon, images paired with a grayscale
 * material, quantity and index labels, and canvas groups for selection, icon, index and arrow.
 * There are also mouse-only controls. At runtime it holds the resource and variation assigned to
 * it, whether it is on the primary toolbar, and its slot index.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class ToolbarSlotUI : MouseInteraction
{
	[SerializeField] private Image resourceImage;
	[SerializeField] private Image[] toGrayscaleImages;
	[SerializeField] private Material grayscaleMat;

	[SerializeField] private CanvasGroup quantityGroup;
	[SerializeField] private TextMeshProUGUI resourceQuantity;
	[SerializeField] private CanvasGroup selectedCanvasGroup;
	[SerializeField] private CanvasGroup iconCanvasGroup;

	[SerializeField] private CanvasGroup indexCanvasGroup;
	[SerializeField] private TextMeshProUGUI toolbarIndex;
	[SerializeField] private CanvasGroup arrowCanvasGroup;
	[SerializeField] private GameObject countShadow;

	[Space(10f)]
	[SerializeField] private bool hideIndex;

	/// <summary>
	/// Header and Space attributes only change inspector layout.
	/// </summary>
	[Header("Mouse and Keyboard")]
	[SerializeField] private GameObject mouseUI;
	[SerializeField] private Button clearShortcutButton;

	private ResourceInfo _setResource;

	private int _setVariationIndex;

	public bool primaryToolbar;

	private int slotIndex;
}
