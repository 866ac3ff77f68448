/*
 * ScriptableObject with no members of its own; only its asset type is present.
 */
using UnityEngine;

public class PlacementDefinition : ScriptableObject
{
}
