using UnityEngine;

public class LoadReplayPopup : MonoBehaviour
{
}
