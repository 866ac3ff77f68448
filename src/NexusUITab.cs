/*
 * Base for nexus menu tabs: on Awake each tab initialises against the NexusUI found among its
 * parents, and subclasses supply show, hide, refresh, input and controller focus hooks.
 */
using UnityEngine;

public abstract class NexusUITab : MonoBehaviour
{
	public void Awake()
	{
		Init(GetComponentInParent<NexusUI>());
	}

	public abstract void Init(NexusUI nexusUI);
	public abstract void OnShow();
	public abstract void OnHide();
	public abstract void SoftRefresh();
	public abstract void ProcessInput();
	public abstract void OnControllerFocus();
	public abstract void OnControllerUnfocus();
	public abstract void UpdateWhileOpen();

	/// <summary>
	/// By default a tab lets the back button through.
	/// </summary>
	public virtual bool DoesConsumeBackButton()
	{
		return false;
	}

	public void ShowPanel(bool audio)
	{
		gameObject.SetActive(true);
		if (audio)
			AudioManager.TryPlayOneShot(AudioDefines.instance.mainMenu_ClickOption);
	}
}
