/*
 * Inspector wiring for a two-row toolbar built from one shared slot prefab. Each row has a
 * container, an index badge, a lock control, a clear-row button and a runtime list of slot
 * instances. It also refers to a hover indicator and hover flag, masks for the build bar and edit
 * mode, and button prompts for unhiding, clearing rows or shortcuts, swapping with a buffer, and
 * locking.
 */
using Rewired;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class ToolbarUI : MonoBehaviour
{
	[SerializeField] private CanvasGroup mainCG;

	[SerializeField] private ToolbarSlotUI toolbarSlotPrefab;

	[Space(10f)]
	[SerializeField] private MouseInteraction toolbarHoverIndication;

	private bool _toolbarHover;

	[Header("Primary Toolbar")]
	[SerializeField] private Transform primaryContainerXFM;
	[SerializeField] private ToolbarIndexUI primaryToolbarIndexUI;
	[SerializeField] private ToolbarLockUI primaryLockUI;

	[Space(10f)]
	[SerializeField] private Button primaryClearRowButton;
	/// <summary>
	/// Private without SerializeField, so Unity does not save it; it starts empty on each load.
	/// </summary>
	private List<ToolbarSlotUI> toolbarSlots = new List<ToolbarSlotUI>();

	[Header("Secondary Toolbar")]
	[SerializeField] private Transform secondaryContainerXFM;
	[SerializeField] private ToolbarIndexUI secondaryToolbarIndexUI;
	[SerializeField] private ToolbarLockUI secondaryLockUI;

	[Space(10f)]
	[SerializeField] private Button secondaryClearRowButton;

	private List<ToolbarSlotUI> secondarySlots = new List<ToolbarSlotUI>();


	[Space(10f)]
	[SerializeField] private CanvasGroup buildbarMask;

	[Space(10f)]
	[SerializeField] private ButtonPromptUI unhidePrompt;

	[Space(10f)]
	[SerializeField] private CanvasGroup hotbarEditModeMask;
	[SerializeField] private ButtonPromptUI clearRowPrompt;
	[SerializeField] private ButtonPromptUI clearShortcutPrompt;
	[SerializeField] private ButtonPromptUI swapWithBufferPrompt;
	[SerializeField] private ButtonPromptUI lockUnlockPrompt;
}
