using UnityEngine.UI;

public partial class ToolbarSlotUI
{
	public ResourceInfo setResource => _setResource;

	public void SetAvailable(bool available)
	{
		foreach (Image image in toGrayscaleImages)
		{
			image.material = available ? null : grayscaleMat;
		}
	}
}
