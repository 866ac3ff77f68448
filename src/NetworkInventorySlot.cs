using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// One inventory slot: its index plus the resource id and count held there.
/// </summary>
public struct NetworkInventorySlot
{
	public int slotIndex;

	public int resID;

	public int quantity;
}
