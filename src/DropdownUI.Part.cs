public partial class DropdownUI
{
	public void ApplyOrdering()
	{
		if (null == orderingTransformParent)
			return;

		// worldPositionStays is true, but the next line overwrites the position anyway.
		rectTransform.SetParent(orderingTransformParent, true);
		rectTransform.localPosition = orderingTransformParent.localPosition + orderingOffset;
	}
}
