/*
 * Unity component holding the TextMeshPro text element for a recipe group.
 */
using TMPro;
using UnityEngine;

public class RecipeGroupUI : MonoBehaviour
{
	[SerializeField] public TextMeshProUGUI thisText;
}
