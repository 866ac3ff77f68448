/*
 * On-screen button prompt that sets its action and key labels and shows or hides itself through
 * canvas group alpha, recording the state in isShown.
 */
using TMPro;
using UnityEngine;

public class ButtonPromptUI : MonoBehaviour
{
	[SerializeField] public CanvasGroup group;
	[SerializeField] public TextMeshProUGUI label;
	[SerializeField] public TextMeshProUGUI keyLabel;

	public int consistentHeight;
	public bool isShown;

	public void Init(string keyText)
	{
		keyLabel.text = keyText;
	}

	public void Init(string text, KeyCode key)
	{
		label.text = text;
		keyLabel.text = key.ToString();
	}

	public void Show(bool show)
	{
		isShown = show;
		// Only alpha changes, so a hidden prompt keeps its layout and raycast settings.
		group.alpha = show ? 1f : 0f;
	}

	public void Hide()
	{
		Show(false);
	}
}
