using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Targets one inventory of a machine, picked by machineID and inventoryIndex.
/// </summary>
[Serializable]
public class SortInventoryInfo : NetworkActionInfo
{
	public uint machineID;

	public int inventoryIndex;
}
