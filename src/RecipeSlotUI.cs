/*
 * One recipe slot in the grid: its recipe, result name, target object and grid position.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RecipeSlotUI : MonoBehaviour
{
	[SerializeField] public TextMeshProUGUI nameText;
	[SerializeField] public Image specialIcon;
	[SerializeField] public MouseInteraction craftTooltip;
	[SerializeField] public GameObject renderer;

	public SchematicsRecipeData recipe;
	public string resultName;
	public GameObject targetObject;
	public Vector2Int gridCoords;

	public void DoStuff()
	{
		// The preview renderer shows only when a target object is set.
		renderer.SetActive(targetObject != null);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
