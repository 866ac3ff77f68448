using UnityEngine;

public class InventoryAndCraftingUI : MonoBehaviour
{
	[SerializeField] public UIMenu craftingPageParent;

	public bool isOpen;

	public void ForceCenterMouse()
	{
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.lockState = CursorLockMode.None;
	}
}
