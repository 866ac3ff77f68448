using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Network action asking for one inventory to be sorted.
/// </summary>
[Serializable]
public class SortInventoryAction : NetworkAction
{
	public SortInventoryInfo info;
}
