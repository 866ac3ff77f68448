using UnityEngine;

public class PlayerToolbar : MonoBehaviour
{
}
