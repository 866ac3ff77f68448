using UnityEngine;

public class GameController : MonoBehaviour
{
	public static bool buildMode;
}
