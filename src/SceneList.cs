/*
 * Empty ScriptableObject type, so it can exist as an asset with no fields.
 */
using UnityEngine;

public class SceneList : ScriptableObject
{
}
