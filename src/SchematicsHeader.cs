/*
 * Asset that carries a filter name, referenced by recipes as their header.
 */
using UnityEngine;

public class SchematicsHeader : ScriptableObject
{
	public string filterName;
}
