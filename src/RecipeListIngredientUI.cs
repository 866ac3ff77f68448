/*
 * One ingredient line of a recipe list: Set shows the amount and display name with a check or
 * cross and a matching text color, and SetForThresher shows the resource's power line with both
 * marks hidden.
 */
using System.Runtime.CompilerServices;
using Crafting;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RecipeListIngredientUI : MonoBehaviour
{
	[SerializeField] public Color defaultColor;
	[SerializeField] public Color recursiveColor;

	[SerializeField] public Color notEnoughColor;

	[Space(10)]
	[SerializeField] public TextMeshProUGUI text;

	[SerializeField] public UnityEngine.UI.Image icon;

	[Space(10)]
	[SerializeField] public Image checkmark;

	[SerializeField] public Image xmark;

	public void Set(ResourceInfo info, int amount, bool hasEnough)
	{
		checkmark.enabled = hasEnough;
		xmark.enabled     = !hasEnough;
		text.text      = $"{amount} {info.displayName}";
		text.color     = hasEnough ? defaultColor : notEnoughColor;
		icon.sprite    = info.icon;
		// White leaves the sprite's own colors untinted, in both methods.
		icon.color     = Color.white;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetForThresher(ResourceInfo info)
	{
		checkmark.enabled = false;
		xmark.enabled     = false;
		
		// Uses info.name, while Set uses info.displayName.
		text.text      = $"{info.name} >> {VendingUIWithRecursiveHint.adjustmentRatioToShowResource} Power";
		text.color     = defaultColor;
		icon.sprite    = info.icon;
		icon.color     = Color.white;
	}
}
