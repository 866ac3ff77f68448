/*
 * A unique-id scriptable object type with no members of its own.
 */
using UnityEngine;

public class DatabankEntryData : UniqueIdScriptableObject
{
}
