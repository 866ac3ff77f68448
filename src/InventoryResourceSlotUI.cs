using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventoryResourceSlotUI : MonoBehaviour
{
	[SerializeField] public Image icon;
	[SerializeField] public TextMeshProUGUI quantityText;

	public GameObject itemObj;
	public int order;
	public int resId = -1;
	public int quantity;

	public bool filled => resId >= 0 && quantity > 0;

	public void Set(int resId, int quantity)
	{
		this.resId = resId;
		this.quantity = quantity;
		icon.sprite = ResourceInfo.GetInfo(resId).icon;
		icon.enabled = filled;
		quantityText.text = quantity > 1 ? quantity.ToString() : "";
	}

	public void Clear()
	{
		resId = -1;
		quantity = 0;
		icon.sprite = null;
		icon.enabled = false;
		quantityText.text = "";
	}
}
