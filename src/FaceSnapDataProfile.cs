/*
 * A scriptable object asset type with no fields of its own.
 */
using UnityEngine;

public class FaceSnapDataProfile : ScriptableObject
{
}
