/*
 * Shows a resource icon and count in a toolbar slot, and applies a grayscale material to its
 * images when the resource is unavailable.
 */
using UnityEngine.UI;

public partial class ToolbarSlotUI
{
	public ResourceInfo setResource => _setResource;

	public void SetResource(ResourceInfo info, int quantity)
	{
		_setResource = info;
		resourceImage.sprite = info?.icon;
		resourceQuantity.text = quantity.ToString();
	}

	public void SetAvailable(bool available)
	{
		foreach (Image image in toGrayscaleImages)
		{
			// A null material makes the image use its default UI material.
			image.material = available ? null : grayscaleMat;
		}
	}
}
