using UnityEngine;

public class InputHandler : MonoBehaviour
{
	public static InputHandler instance;

	public ResourceInfo barResource;

	public void Initialize()
	{
		instance = this;
	}

	public void BarCheck()
	{
		if (barResource == ResourceInfo.nullInfo)
			barResource = null;
	}

	public void RefreshBarAmount(ResourceInfo resource)
	{
		barResource = resource;
	}
}
