/*
 * Sets up one dropdown entry. Init wires the hover, hover-lost and click events to optional
 * callbacks, shows the value, names the object after it and applies the main menu font.
 * SetHighlightState shows or hides the highlight object.
 */
using System;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public partial class DropdownOptionUI : MouseInteraction
{
	public TextMeshProUGUI text;

	public RectTransform rXfm;

	public CanvasGroup highlight;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void SetHighlightState(bool on)
	{
		highlight.gameObject.SetActive(on);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Init(string initialValue, string namePrefix, Action hoverEnterCB, Action hoverExitCB, Action mouseClickCB)
	{
		// A null callback is tolerated, because each listener invokes its callback only when it is
		// non-null.
		hoverEvent.AddListener(delegate
		{
			hoverEnterCB?.Invoke();
		});
		onHoverLostEvent.AddListener(delegate
		{
			hoverExitCB?.Invoke();
		});
		clickEvent.AddListener(delegate
		{
			mouseClickCB?.Invoke();
		});
		text.text = initialValue;
		name = namePrefix + initialValue;
		text.font = MainMenuUI.instance.menuFont;
		text.horizontalMapping = MainMenuUI.instance.horizontalMapping;
		OnLocChanged();
	}
}
