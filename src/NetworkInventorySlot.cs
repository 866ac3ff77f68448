/*
 * Value-type slot pairing a resource id with a quantity, plus slot and inventory indices.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

public struct NetworkInventorySlot
{
	public int slotIndex;

	public int resID;

	public int quantity;

	public int inventoryIndex;

	public NetworkInventorySlot(int resID, int quantity)
	{
		slotIndex = 0;
		this.resID = resID;
		this.quantity = quantity;
		inventoryIndex = 0;
	}

	/// <summary>
	/// Rejects a change that would go negative: quantity 3 with delta -5 returns false and keeps 3.
	/// </summary>
	public bool TryAddQuantity(int delta)
	{
		if (quantity + delta < 0)
			return false;
		quantity += delta;
		return true;
	}

	/// <summary>
	/// A matching resID sums the quantities; any other id overwrites both fields with the other
	/// slot's values.
	/// </summary>
	public void Add(NetworkInventorySlot other)
	{
		if (other.resID == resID)
		{
			quantity += other.quantity;
		}
		else
		{
			resID = other.resID;
			quantity = other.quantity;
		}
	}
}
