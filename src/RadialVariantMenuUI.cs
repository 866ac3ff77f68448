/*
 * Serialized references for a radial resource menu: its buttons, the selected resource's image and
 * name, the button parent and prefab, and a canvas group. The class is marked Obsolete and its
 * Start is empty, so it runs no setup of its own.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Crafting;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

[System.Obsolete]
public class RadialVariantMenuUI : MonoBehaviour
{
	[SerializeField] public List<RadialMenuButtonUI> radialButtons;

	// ### Instance Properties ###
	[SerializeField] public Image            selectedResourceImg;
	[SerializeField] public TextMeshProUGUI selectedResourceName;

	[SerializeField] public bool isOreSelectionMenu;

	[SerializeField] public RectTransform buttonParent;
	[SerializeField] public RadialMenuButtonUI radialButtonPrefab;
	[SerializeField] public CanvasGroup cg;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Start()
	{
	}
}
