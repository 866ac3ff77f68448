/*
 * Inspector-set references for a toolbar index badge: its number label, navigation and connection
 * images, an active-background group and two transforms. Each visual element has a selected and an
 * unselected colour, and the connection and background each have a min and a max position.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ToolbarIndexUI : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI toolbarIndex;
	[SerializeField] private Color textSelectedColor;
	[SerializeField] private Color textUnselectedColor;

	[Space(10f)]
	[SerializeField] private Image navigationImage;
	[SerializeField] private Image connectionImage;

	[SerializeField] private Color connectionSelectedColor;
	[SerializeField] private Color connectionUnselectedColor;

	[Space(10f)]
	[SerializeField] private CanvasGroup toolbarIndexBGActiveGroup;
	[Space(10f)]
	[SerializeField] private RectTransform toolbarIndexBG;
	[SerializeField] private RectTransform toolbarNavigatorConnection;

	[Space(10f)]
	[SerializeField] private Vector2 minConnectionPosition;
	[SerializeField] private Vector2 maxConnectionPosition;

	[SerializeField] private Vector2 minBGPosition;
	[SerializeField] private Vector2 maxBGPosition;
}
