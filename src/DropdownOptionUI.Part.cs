/*
 * Replaces the option label's text with its localized form.
 */
using UnityEngine;

public partial class DropdownOptionUI
{
	public CanvasGroup listCanvasGroup;

	public void OnLocChanged()
	{
		text.text = text.text.ToLocalized();
	}
}
