/*
 * Empty MonoBehaviour with no members; only its component type is present.
 */
using UnityEngine;

public class OnlyCraftableInUI : MonoBehaviour
{
}
