/*
 * Component that makes itself the static instance and holds the text and callback for one yes/no
 * popup; a popup counts as active while a callback is set.
 */
using System;
using UnityEngine;

public class GameplayUI : MonoBehaviour
{
	public static GameplayUI _instance;

	public string popupTitle;
	public string popupText;
	public string popupConfirmText;
	public Action<bool> _onPopupClosed;

	public bool ActiveNotificationOverlay => _onPopupClosed != null;

	public void Awake()
	{
		_instance = this;
	}

	public static void OpenPopupYesNo(string title, string text, string confirmText, Action<bool> onPopupClosed, bool closeOthers)
	{
		_instance.popupTitle = title;
		_instance.popupText = text;
		_instance.popupConfirmText = confirmText;
		// A new popup replaces any pending callback without calling it.
		_instance._onPopupClosed = onPopupClosed;
	}

	public void ClosePopup(bool confirm)
	{
		var onPopupClosed = _onPopupClosed;
		// Clearing before invoking lets the callback open a new popup whose callback is not wiped
		// afterwards.
		_onPopupClosed = null;
		onPopupClosed?.Invoke(confirm);
	}
}
