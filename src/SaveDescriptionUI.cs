/*
 * Shows one save file entry with playtime, date, version and file name, coloured for standard or
 * custom games. Setup must run first: it stores the save and the mouse callbacks, flags a version
 * mismatch with a mask and recoloured text, and subscribes ToggleMKBController to input changes.
 * ToggleMKBController swaps between mouse and keyboard prompts and controller prompts. While
 * hovered, Update turns confirm or delete input into the left-click or delete callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class SaveDescriptionUI : MouseInteraction
{
	public RectTransform xfm;

	[SerializeField]
	public TextMeshProUGUI playtimeText;

	[SerializeField]
	public TextMeshProUGUI saveDateText;

	[SerializeField]
	public TextMeshProUGUI version;

	[SerializeField]
	public TextMeshProUGUI fileName;

	[SerializeField]
	public TextMeshProUGUI customIndicator;

	[SerializeField]
	public Image labelBackground;

	[SerializeField]
	public Image detailBackground;

	[SerializeField]
	public Color labelColor;

	[SerializeField]
	public Color detailColor;

	[SerializeField]
	public Color labelBackgroundColor;

	[SerializeField]
	public Color detailBackgroundColor;

	[SerializeField]
	public Color labelHighlightColor;

	[SerializeField]
	public Color detailHighlightColor;

	[SerializeField]
	public Color labelHighlightBackgroundColor;

	[SerializeField]
	public Color detailHighlightBackgroundColor;

	[SerializeField]
	public Graphic[] detailGraphics;

	[SerializeField]
	[Header("Custom Game")]
	public Color backgroundCustomHeader;

	[SerializeField]
	public Color backgroundCustomHeaderHighlight;

	[SerializeField]
	public Color backgroundCustomContent;

	[SerializeField]
	public Color backgroundCustomContentHighlight;

	[SerializeField]
	public Color detailCustomColor;

	[SerializeField]
	public Color detailCustomHighlightColor;

	[SerializeField]
	public Color filenameCustomColor;

	[SerializeField]
	public Color filenameCustomColorHighlight;

	[SerializeField]
	[Header("Invalid Save Version Messaging")]
	public List<TextMeshProUGUI> tmpsToRecolor;

	[SerializeField]
	public CanvasGroup invalidSaveMask;

	[SerializeField]
	public Color validSaveColor;

	[SerializeField]
	public Color invalidSaveColor;

	[SerializeField]
	[Space(10f)]
	public List<CanvasGroup> mkbCanvasGroups;

	[SerializeField]
	public List<CanvasGroup> controllerCanvasGroups;

	public float defaultXPos;

	public SaveState.SaveMetadata mySave;

	public Action xButtonCallback;

	public bool hasSetup;

	public bool useController;

	public bool isCustomGame;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Setup(SaveState.SaveMetadata saveData, bool isMKB, Action mouseEnterCallback = null, Action mouseExitCallback = null, Action onClickCallback = null, Action deleteSaveCB = null, Action rightClickCB = null)
	{
		// A null save leaves everything unset and hasSetup false.
		if (saveData == null)
		{
			return;
		}
		// Only custom games overwrite the detail colours and file-name colour. Standard games keep
		// their serialized values.
		if (saveData.isCustomGame)
		{
			labelBackground.color = backgroundCustomHeader;
			highlightColor = backgroundCustomHeaderHighlight;
			detailBackground.color = backgroundCustomContent;
			xfm.GetComponent<Image>().color = backgroundCustomContentHighlight;
			detailColor = detailCustomColor;
			detailHighlightColor = detailCustomHighlightColor;
			fileName.color = filenameCustomColor;
		}
		else
		{
			labelBackground.color = labelBackgroundColor;
			highlightColor = labelHighlightBackgroundColor;
			detailBackground.color = detailBackgroundColor;
			xfm.GetComponent<Image>().color = detailHighlightBackgroundColor;
		}
		mySave = saveData;
		this.mouseEnterCallback = mouseEnterCallback;
		this.mouseExitCallback = mouseExitCallback;
		mouseLeftClickCallback = onClickCallback;
		playtimeText.text = saveData.GetPlaytimeText();
		// The date uses the current culture's long date format and is set only here, unlike the
		// playtime in RefreshLoc.
		saveDateText.text = saveData.created.ToLongDateString();
		version.text = saveData.gameVersion;
		fileName.text = System.IO.Path.GetFileNameWithoutExtension(saveData.filePath);
		customIndicator.enabled = saveData.isCustomGame;
		mouseRightClickCallback = rightClickCB;
		useController = !isMKB;
		// Records the date text's starting x position.
		defaultXPos = saveDateText.rectTransform.localPosition.x;
		// A save counts as valid only if its version string equals the menu's save version
		// exactly. A mismatch shows the blocking invalid mask and recolours the listed texts.
		bool flag = saveData.gameVersion == MainMenuUI.instance.saveVersionString;
		invalidSaveMask.interactable = !flag;
		invalidSaveMask.blocksRaycasts = !flag;
		invalidSaveMask.alpha = ((!flag) ? 1 : 0);
		List<TextMeshProUGUI> list = tmpsToRecolor;
		int i = 0;
		for (int count = list.Count; i < count; i++)
		{
			list[i].color = (flag ? validSaveColor : invalidSaveColor);
		}
		if (deleteSaveCB != null)
		{
			// The delete callback is combined into xButtonCallback with +=, not assigned.
			xButtonCallback += deleteSaveCB;
		}
		RefreshHighlightState();
		RefreshHighlightState();
		// Applies the initial input mode, then follows later input changes through the static
		// event.
		ToggleMKBController(!isMKB);
		ExtInputManager.OnKeyOrButtonAction += ToggleMKBController;
		ToggleHighlight(isOn: false);
		hasSetup = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshLoc()
	{
		// Only the playtime text is regenerated for a language change.
		playtimeText.text = mySave.GetPlaytimeText();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OpenDeleteSavePopup()
	{
		// The select sound plays even when no delete callback is set.
		xButtonCallback?.Invoke();
		Sound onClip = MainMenuUI.instance.mouseSelectSound;
		RuntimeManager.PlayOneShot(onClip.path);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ToggleMKBController(bool isController)
	{
		useController = isController;
		// A controller request with no joysticks connected falls back to mouse and keyboard.
		if (isController && ExtInputManager.instance.JoystickCount == 0)
		{
			useController = false;
		}
		List<CanvasGroup> list = mkbCanvasGroups;
		int i = 0;
		for (int count = list.Count; i < count; i++)
		{
			mkbCanvasGroups[i].alpha = ((!useController) ? 1 : 0);
		}
		List<CanvasGroup> list2 = controllerCanvasGroups;
		int j = 0;
		for (int count2 = list2.Count; j < count2; j++)
		{
			// Controller groups become visible only with controller mode and at least one
			// joystick. For example, with a controller requested and no joystick connected, mouse
			// and keyboard groups show at alpha 1 and controller groups at 0.
			controllerCanvasGroups[j].alpha = ((!useController || ExtInputManager.instance.JoystickCount == 0) ? 0 : 1);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Update()
	{
		// Buttons are handled only while hovered, and only for saves of the current version.
		if (!isHovered || mySave.gameVersion != MainMenuUI.instance.saveVersionString)
		{
			return;
		}
		// Confirm, through the A button when delayedCanPressA allows it or Backspace, takes
		// priority over delete through Y or W in the same frame.
		if ((!ExtInputManager.instance.GetButtonDown(ExtInputManager.X_BUTTON_YBX_A) || !MainMenuUI.delayedCanPressA) && !Input.GetKeyDown(KeyCode.Backspace))
		{
			if ((ExtInputManager.instance.GetButtonDown(ExtInputManager.Y_BUTTON_YBX_X) && CanPressControllerY()) || Input.GetKeyDown(KeyCode.W))
			{
				xButtonCallback?.Invoke();
			}
		}
		else
		{
			mouseLeftClickCallback?.Invoke();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public SaveDescriptionUI()
	{
		// Sets a default from the menu's mouse and keyboard support, which Setup then replaces.
		useController = !MainMenuUI.instance.mouse2KeyboardSupport;
	}
}
