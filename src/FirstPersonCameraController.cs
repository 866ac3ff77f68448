/*
 * A Unity component that declares no fields, properties or methods.
 */
using UnityEngine;

public class FirstPersonCameraController : MonoBehaviour
{
}
