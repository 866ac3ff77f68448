/*
 * Routes Unity pointer events to the optional callbacks set by Init and to UnityEvents, and
 * ignores them while disabled. Hover is tracked in isHovered and in
 * ItemTooltipUI.currentMouseInteraction. Enter claims that shared slot, and exit clears it only if
 * it still points here. SetEnabled and Select call the pointer handlers with null event data, so
 * those handlers must accept null.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public partial class MouseInteraction
{
	public UnityEvent hoverEvent = new UnityEvent();
	public UnityEvent onHoverLostEvent = new UnityEvent();
	public UnityEvent clickEvent = new UnityEvent();

	public ItemTooltipUI.MouseActionType actionType;
	public MonoBehaviour item;
	public float _toolTipLastX;
	public string tooltipText;

	public bool isEnabled = true;
	public bool isHovered;

	/// <summary>
	/// Overwrites all four callbacks on every call, so leaving out the right-click argument clears
	/// an earlier one.
	/// </summary>
	public void Init(Action mouseEnterCallback, Action mouseExitCallback, Action mouseLeftClickCallback, Action mouseRightClickCallback = null)
	{
		this.mouseEnterCallback = mouseEnterCallback;
		this.mouseExitCallback = mouseExitCallback;
		this.mouseLeftClickCallback = mouseLeftClickCallback;
		this.mouseRightClickCallback = mouseRightClickCallback;
	}

	public void SetEnabled(bool enabled)
	{
		isEnabled = enabled;
		// Disabling while hovered forces an exit, so the tooltip slot and hover-lost listeners are
		// not left pointing at a control that now ignores enter.
		if (!enabled && isHovered)
			OnPointerExit(null);
	}

	public void SetTooltipText(string text)
	{
		tooltipText = text;
	}

	public void Select()
	{
		OnPointerEnter(null);
	}

	public virtual void OnLocChanged()
	{
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (!isEnabled)
			return;
		isHovered = true;
		ItemTooltipUI.currentMouseInteraction = this;
		mouseEnterCallback?.Invoke();
		hoverEvent.Invoke();
	}

	/// <summary>
	/// Not gated by isEnabled, which lets SetEnabled(false) still run it.
	/// </summary>
	public void OnPointerExit(PointerEventData eventData)
	{
		isHovered = false;
		if (ItemTooltipUI.currentMouseInteraction == this)
			ItemTooltipUI.currentMouseInteraction = null;
		mouseExitCallback?.Invoke();
		onHoverLostEvent.Invoke();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!isEnabled)
			return;
		// Null event data, as from a direct call, is treated as a left click.
		if (eventData != null && eventData.button == PointerEventData.InputButton.Right)
		{
			mouseRightClickCallback?.Invoke();
			return;
		}
		mouseLeftClickCallback?.Invoke();
		clickEvent.Invoke();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (isEnabled)
			mouseDownCallback?.Invoke();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (isEnabled)
			mouseUpCallback?.Invoke();
	}
}
