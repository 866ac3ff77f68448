using UnityEngine;

public class MultiplayerManager : MonoBehaviour
{
	public InputHandler _inputHandler;
}
