/*
 * Pairs a resource id with an amount; a negative id or a non-positive amount counts as empty.
 */
using System;

[Serializable]
public struct ResourceStack
{
	public const int MAX_ITEMS_IN_STACK = 500;

	public static readonly ResourceStack emptyStack = new ResourceStack(-1, 0);

	public int resourceId;
	public int amount;

	public ResourceStack(int resourceId, int amount)
	{
		this.resourceId = resourceId;
		this.amount = amount;
	}

	public bool isEmpty => resourceId < 0 || amount <= 0;

	public ResourceInfo resourceInfo => ResourceInfo.GetInfo(resourceId);

	public bool TryAddQuantity(int delta)
	{
		// With amount 5, a delta of -5 gives 0, while -6 returns false and leaves 5. Empty ids
		// always refuse.
		if (resourceId < 0 || amount + delta < 0)
			return false;
		amount += delta;
		return true;
	}
}
