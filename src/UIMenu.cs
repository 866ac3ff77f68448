/*
 * Base menu that hides itself on Start and switches visibility through its CanvasGroup. While
 * visible, it processes input every frame and soft-refreshes when a network client is active;
 * subclasses override the virtual hooks.
 */
using Mirror;
using UnityEngine;

public class UIMenu : MonoBehaviour
{
	public bool isVisible;

	/// <summary>
	/// Calls GetComponent on every access; a missing CanvasGroup leaves only isVisible changed in
	/// SetVisible.
	/// </summary>
	public CanvasGroup canvasGroup => GetComponent<CanvasGroup>();

	public virtual void Start()
	{
		SetVisible(false);
	}

	public void Update()
	{
		if (!isVisible)
			return;
		ProcessInput();
		// isVisible is checked again because ProcessInput may have hidden the menu.
		if (isVisible && NetworkClient.active)
			SoftRefresh();
	}

	public static void RefreshAllUIElements()
	{
		foreach (UIMenu menu in FindObjectsOfType<UIMenu>())
		{
			if (menu.isVisible)
				menu.SoftRefresh();
		}
	}

	public virtual void OnOpen()
	{
		SetVisible(true);
	}

	public virtual void OpenFor(GenericMachineInstanceRef machine)
	{
		OnOpen();
	}

	public virtual void OnClose(bool closeCarouselUI = true)
	{
		SetVisible(false);
	}

	public virtual void SoftRefresh()
	{
	}

	public virtual void ProcessInput()
	{
	}

	public void SetVisible(bool visible)
	{
		isVisible = visible;
		CanvasGroup group = canvasGroup;
		if (group != null)
		{
			group.alpha = visible ? 1f : 0f;
			group.interactable = visible;
			group.blocksRaycasts = visible;
		}
	}
}
