using Rewired;
using UnityEngine;

public class InputHandler : MonoBehaviour
{
	public static InputHandler instance;

	public ResourceInfo barResource;

	public void Initialize()
	{
		instance = this;
	}

	public bool GetAltButtonPressed()
	{
		return ReInput.players.GetPlayer(0).GetButton("Alt");
	}

	public bool GetInteractBindInUse()
	{
		return ReInput.players.GetPlayer(0).GetButton("Interact");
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
