using UnityEngine.EventSystems;

public partial class UIControlGroupChild
{
	public void OnPointerClick(PointerEventData eventData)
	{
		// Passes the click to OnMouseClick subscribers with this child; with no subscribers
		// nothing happens.
		OnMouseClick?.Invoke(this);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public void OnPointerUp(PointerEventData eventData)
	{
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
	}
}
