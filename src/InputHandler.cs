using UnityEngine;

public class InputHandler : MonoBehaviour
{
	public static InputHandler instance;

	public void Initialize()
	{
		instance = this;
	}
}
