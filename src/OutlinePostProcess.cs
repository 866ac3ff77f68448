/*
 * Empty MonoBehaviour with no fields or methods; it adds only a type.
 */
using UnityEngine;

public class OutlinePostProcess : MonoBehaviour
{
}
