using UnityEngine.EventSystems;
using UnityEngine.Events;

public partial class MouseInteraction
{
	public UnityEvent hoverEvent = new UnityEvent();
	public UnityEvent onHoverLostEvent = new UnityEvent();
	public UnityEvent clickEvent = new UnityEvent();

	public string tooltipText;

	public void OnPointerEnter(PointerEventData eventData)
	{
		mouseEnterCallback?.Invoke();
		hoverEvent.Invoke();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		mouseExitCallback?.Invoke();
		onHoverLostEvent.Invoke();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (eventData.button == PointerEventData.InputButton.Right)
		{
			mouseRightClickCallback?.Invoke();
			return;
		}

		mouseLeftClickCallback?.Invoke();
		clickEvent.Invoke();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		mouseDownCallback?.Invoke();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		mouseUpCallback?.Invoke();
	}

	public void Select()
	{
		UnityEngine.EventSystems.EventSystem.current?.SetSelectedGameObject(gameObject);
	}

	public void SetTooltipText(string text)
	{
		tooltipText = text;
	}
}
