/*
 * Declares an empty MonoBehaviour that can only serve as a marker attached to GameObjects.
 */
using UnityEngine;

public class GrayedOutInventoryItem : MonoBehaviour
{
}
