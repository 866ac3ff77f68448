/*
 * Plain value type with no behavior: grid indices i, j and k plus material and resource integers.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public struct NetworkDigAction
{
	public int i;

	public int j;

	public int k;

	public int materialID;

	public int previousMaterial;

	public int resourceType;

	public int resourceQuantity;
}
