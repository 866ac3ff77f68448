/*
 * Component holding one flag that defaults to true.
 */
using UnityEngine;

public class PlayerFirstPersonController : MonoBehaviour
{
    public bool isAvailableWhileGrounded = true;
}
