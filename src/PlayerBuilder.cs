using UnityEngine;

public class PlayerBuilder : MonoBehaviour
{
}
