using Rewired;
using UnityEngine;

public class InputHandler : MonoBehaviour
{
	public static InputHandler instance;

	public void Initialize()
	{
		instance = this;
	}

	public bool GetAltButtonPressed()
	{
		return ReInput.players.GetPlayer(0).GetButton("Alt");
	}
}
