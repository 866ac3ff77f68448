/*
 * ScriptableObject asset made from the Fog/Fog Profile menu entry; it declares no fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FogProfile", menuName = "Fog/Fog Profile")]
public class FogProfile : ScriptableObject
{
}
