/*
 * Shows a resource icon and count in one slot. Set activates the object and Hide deactivates it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResourceSlotUI : MonoBehaviour
{
	[SerializeField] public Image icon;
	[SerializeField] public TextMeshProUGUI quantityText;

	/// <summary>
	/// info must not be null.
	/// </summary>
	public void Set(ResourceInfo info, int quantity)
	{
		gameObject.SetActive(true);
		icon.sprite = info.icon;
		quantityText.text = quantity.ToString();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
