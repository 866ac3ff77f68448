/*
 * Builds and drives the crafting recipe page, a grid eight columns wide of pooled recipe slots
 * under content, with group headers and empty backdrops padding partial rows. RebuildLayout
 * returns used objects to MemoryPools and zeroes the placement counters. AddHeader and AddSlot
 * then advance the shared _curPlacementIndex, and each slot takes column index % 8 and row index /
 * 8 from it. _slotsIndices lets selection jump to a resource. ProcessJoystick moves the selection
 * and cycles filter tabs with hold-to-repeat, and the prompt methods show keys by input mode and
 * queue state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public partial class RecipePageUI : MonoBehaviour
{
	[SerializeField]
	public CanvasGroup mainMask;

	[SerializeField]
	public Camera renderCamera;

	[SerializeField]
	public RawImage renderImage;

	[SerializeField]
	public TabFilterUI filterUI;

	[SerializeField]
	[Space(10f)]
	public CanvasGroup highlightCursor;

	[SerializeField]
	public RectTransform highlightCursorXfm;

	[SerializeField]
	public RectTransform emptySlotPrefab;

	[SerializeField]
	public RecipeSlotUI recipeSlotPrefab;

	[SerializeField]
	public RecipeGroupUI recipeGroupPrefab;

	[SerializeField]
	[Space(10f)]
	public RectTransform viewport;

	[SerializeField]
	public RectTransform content;

	[SerializeField]
	public RectTransform backdropsParent;

	[SerializeField]
	public Scrollbar scrollbar;

	[SerializeField]
	[Space(10f)]
	public InventoryAndCraftingUI combinedMenuUI;

	[SerializeField]
	public MouseInteraction inventorySectionMouseover;

	[SerializeField]
	[Header("Button Prompts")]
	public ButtonPromptUI craft1Prompt;

	[SerializeField]
	public ButtonPromptUI craft5Prompt;

	[SerializeField]
	public ButtonPromptUI craftAllPrompt;

	[SerializeField]
	public ButtonPromptUI mkCraft1Prompt;

	[SerializeField]
	public ButtonPromptUI mkCraft5Prompt;

	[SerializeField]
	public ButtonPromptUI mkCraftAllPrompt;

	[SerializeField]
	public ButtonPromptUI mkAssignToPrimarySlotPrompt;

	[SerializeField]
	public ButtonPromptUI mkAssignToSecondarySlotPrompt;

	[SerializeField]
	public ButtonPromptUI clearQueuePrompt;

	[SerializeField]
	public ButtonPromptUI changeTabsPrompt;

	[SerializeField]
	[Space(10f)]
	public CanvasGroup canCraftInMenuGroup;

	[SerializeField]
	public OnlyCraftableInUI onlyCraftableMessage;

	[Header("Inspector")]
	[SerializeField]
	[Space(10f)]
	public CanvasGroup inspectorMask;

	[SerializeField]
	public CanvasGroup inspectorContentMask;

	[SerializeField]
	public CanvasGroup inspectorNoRecipeMask;

	[SerializeField]
	public CanvasGroup inspectorRawMaterialsMask;

	[SerializeField]
	public CanvasGroup inspectorThreshableDisplayMask;

	[SerializeField]
	public CanvasGroup inspectorIngredientsHeaderMask;

	[SerializeField]
	public CanvasGroup cancelCraftingButton;

	[SerializeField]
	public TextMeshProUGUI resourceName;

	[SerializeField]
	public TextMeshProUGUI resourceDescription;

	[SerializeField]
	public TextMeshProUGUI canCraftQuantity;

	[SerializeField]
	public TextMeshProUGUI craftTimeDuration;

	[SerializeField]
	public TextMeshProUGUI rawCraftTimeDuration;

	[SerializeField]
	public Image resourceIcon;

	[SerializeField]
	public List<RecipeListIngredientUI> ingredientListUnits;

	[SerializeField]
	public List<ResourceSlotUI> rawIngredientListUnits;

	[Header("Queue Clearing")]
	[SerializeField]
	public CanvasGroup clearQueueConfirm;

	[Header("Power Info")]
	[SerializeField]
	public CanvasGroup poweredCG;

	[SerializeField]
	public TextMeshProUGUI powerInfoTitle;

	[SerializeField]
	public TextMeshProUGUI powerInfoText;

	[SerializeField]
	public Color producesPowerColor;

	[SerializeField]
	public Color takesPowerColor;

	public bool hasMouseOver;

	/// <summary>
	/// While _confirmClearOpen is set, ProcessJoystick ignores both sticks. Either confirm flag
	/// makes CanPressControllerWestButton return false.
	/// </summary>
	public bool _confirmClearOpen;

	public bool _wasConfirmClearOpen;

	/// <summary>
	/// Unscaled times at which each right-stick tab change last fired. leftJoystickUseShortWait
	/// picks the wait for both right-stick directions.
	/// </summary>
	public float leftJoystickStartTime;

	public float rightJoystickStartTime;

	public bool leftJoystickUseShortWait;

	public Direction_4Way lastLeftStickDirection;

	public Direction_4Way lastRightStickDirection;

	/// <summary>
	/// The first repeat of a held tab change waits joystickLongWait and later repeats wait
	/// joystickShortWait. An axis counts as pushed at a magnitude of joystickThreshold or more.
	/// </summary>
	public float joystickLongWait;

	public float joystickShortWait;

	public float joystickThreshold;

	public int selectedFilterIndex;

	/// <summary>
	/// UpdateCraftingPage consumes this flag.
	/// </summary>
	public bool _needRebuildList;

	public DisplayResourceSorter _resInfoSorter;

	public List<ResourceInfo> _curResInfoList;

	public readonly List<ResourceInfo> _resListForCurRecipe;

	/// <summary>
	/// Holds one entry per AddSlot: the index of that slot's resource in _curResInfoList, or -1
	/// when IndexOf finds none. TrySetCoordsByRes stops at the first negative entry.
	/// </summary>
	public List<int> _slotsIndices;

	public List<RecipeSlotUI> _slotsPool;

	public List<RectTransform> _emptyBackdropsPool;

	public List<RecipeGroupUI> _headerRowsPool;

	/// <summary>
	/// GetClosestSlotCoordFromYPosition uses this as the upper bound on the row.
	/// </summary>
	public int _numSlotRows;

	public float _curHeight;

	/// <summary>
	/// Next grid cell to fill. FinishPreviousRow rounds it up to a multiple of 8 before a header.
	/// </summary>
	public int _curPlacementIndex;

	public int _numSlotsUsed;

	public int _numHeaderRowsUsed;

	public int _numEmptyBackdropsUsed;

	public float _targetScroll;

	/// <summary>
	/// Pixel heights of a header row and a slot row. NUM_COLUMNS matches the literal 8 used
	/// throughout the grid maths.
	/// </summary>
	public const float GROUP_HEADER_HEIGHT = 28f;

	public const float SLOT_HEIGHT = 86f;

	public const int NUM_COLUMNS = 8;

	[NonSerialized]
	public bool hasFocus;

	public bool isOpen;

	public Vector2Int _selectedCoords;

	public Dictionary<int, float> _tabScrollPositions;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Start()
	{
		// The render texture and inspector are set up at start only when the crafting page canvas
		// is visible, with alpha above 0.001. Unity's bool conversion also treats a destroyed
		// reference in the chain as false.
		if ((combinedMenuUI && combinedMenuUI.craftingPageParent && combinedMenuUI.craftingPageParent.canvasGroup) ? ((double)combinedMenuUI.craftingPageParent.canvasGroup.alpha > 0.001) : false)
		{
			InitRenderTexture();
			UpdateInspector();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateCraftingPage()
	{
		if (_needRebuildList)
		{
			// The flag is cleared before rebuilding, so the rebuild runs once per request.
			_needRebuildList = false;
			RebuildLayout();
			scrollbar.value = 1f;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateButtonSuggestions()
	{
		// Hides all ten prompts while the player cannot interact with the world.
		if (!PlayerState.instance.canInteractWithWorld)
		{
			craft1Prompt.Hide();
			craft5Prompt.Hide();
			craftAllPrompt.Hide();
			mkCraft1Prompt.Hide();
			mkCraft5Prompt.Hide();
			mkCraftAllPrompt.Hide();
			mkAssignToPrimarySlotPrompt.Hide();
			mkAssignToSecondarySlotPrompt.Hide();
			clearQueuePrompt.Hide();
			changeTabsPrompt.Hide();
			return;
		}
		// flag is true when the last input came from mouse or keyboard.
		bool flag = !ExtInputManager.instance.lastInputWasController;
		mkCraft1Prompt.Init(Utility.GetRawCode(KeyCode.Space));
		mkCraft5Prompt.Init(Utility.GetRawCode(KeyCode.AltGr));
		mkCraftAllPrompt.Init(Utility.GetRawCode(KeyCode.B));
		mkAssignToPrimarySlotPrompt.Init(Utility.GetRawCode(KeyCode.A));
		mkAssignToSecondarySlotPrompt.Init(Utility.GetRawCode(KeyCode.S));
		// The clear-queue prompt keeps 41 units of height for mouse and keyboard or 30 for a
		// controller while the selected resource is queued. Otherwise it is hidden with zero
		// height.
		if (Crafting.CraftingManager.IsResourceInCraftingQueue(selectedResourceType))
		{
			clearQueuePrompt.consistentHeight = ((!flag) ? 30 : 41);
		}
		else
		{
			clearQueuePrompt.Hide();
			clearQueuePrompt.consistentHeight = 0;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TrySetCoordsByRes(ResourceInfo resource)
	{
		// A null resource leaves the selection unchanged.
		if (ReferenceEquals(resource, null))
		{
			return;
		}
		for (int i = 0; i < _slotsIndices.Count; i++)
		{
			int num = _slotsIndices[i];
			// A negative index ends the search, so no later slot is checked.
			if (num < 0)
			{
				break;
			}
			if (_curResInfoList[num] == resource)
			{
				// The position in _slotsIndices is the grid cell. For example, i = 19 gives column
				// 3 and row 2.
				SetCoords(new Vector2Int(i % 8, i / 8));
				break;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public RecipeSlotUI GetResourceSlotUI(ResourceInfo resource)
	{
		// The scan stops at the first disabled slot and skips slots without a renderer.
		foreach (RecipeSlotUI slot in _slotsPool)
		{
			if (!slot.enabled)
			{
				break;
			}
			if (!slot.renderer)
			{
				continue;
			}
			List<ResourceInfo> list = Crafting.CraftingManager.allCraftableResources;
			// Filter tab 3 compares against the power tab list instead of all craftable resources.
			if (filterUI != null && filterUI.selectedIndex == 3)
			{
				list = Crafting.CraftingManager.allPowerTabResources;
			}
			// A slot matches when its renderer's attached resource and the requested one share an
			// index in the chosen list.
			if (list.IndexOf(slot.renderer.GetComponent<PowerTabTargetRenderer>().attachedInfo) == list.IndexOf(resource))
			{
				return slot;
			}
		}
		return null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ProcessJoystick()
	{
		if (_confirmClearOpen)
		{
			return;
		}
		Vector2 stickL = ExtInputManager.instance.GetStickL();
		Direction_4Way result;
		// Only vertical left-stick motion moves the selection, and only on a change of direction,
		// so holding the stick steps once.
		if (Mathf.Abs(stickL.y) >= joystickThreshold && MainMenuUI.TryGetDirection4Way(stickL, out result) && result != lastLeftStickDirection)
		{
			lastLeftStickDirection = result;
			switch (result)
			{
			case Direction_4Way.Down:
				SetCoords(_selectedCoords + Vector2Int.down);
				break;
			case Direction_4Way.Up:
				SetCoords(_selectedCoords + Vector2Int.up);
				break;
			// Reached when TryGetDirection4Way reports a horizontal direction while the vertical
			// axis passes the threshold.
			default:
				Debug.LogError($"Direction {result} is not implemented for recipe page controller navigation");
				break;
			}
		}
		else if (Mathf.Abs(stickL.y) < joystickThreshold)
		{
			// Releasing the stick clears the last direction, so the next push steps again.
			lastLeftStickDirection = Direction_4Way.None;
		}
		Vector2 stickR = ExtInputManager.instance.GetStickR();
		if (Mathf.Abs(stickR.x) >= joystickThreshold && MainMenuUI.TryGetDirection4Way(stickR, out result))
		{
			// A new right-stick direction switches tab at once and arms the long wait.
			if (result != lastRightStickDirection)
			{
				lastRightStickDirection = result;
				if (result == Direction_4Way.Left)
				{
					SetTabIndex(filterUI.submenuSelectLeft());
					leftJoystickStartTime = Time.unscaledTime;
					leftJoystickUseShortWait = false;
				}
				else
				{
					SetTabIndex(filterUI.submenuSelectRight());
					rightJoystickStartTime = Time.unscaledTime;
					leftJoystickUseShortWait = false;
				}
			}
			else if (result == Direction_4Way.Left)
			{
				// While the stick is held, repeats are gated by the wait. For example, with a long
				// wait of 0.5 and a short wait of 0.1, a push at 10.0 switches at once. Holding it
				// then repeats at 10.5, 10.6 and 10.7.
				if (!(Time.unscaledTime >= leftJoystickStartTime + (leftJoystickUseShortWait ? joystickShortWait : joystickLongWait)))
				{
					return;
				}
				leftJoystickStartTime = Time.unscaledTime;
				leftJoystickUseShortWait = true;
				SetTabIndex(filterUI.submenuSelectLeft());
			}
			else
			{
				if (!(Time.unscaledTime >= rightJoystickStartTime + (leftJoystickUseShortWait ? joystickShortWait : joystickLongWait)))
				{
					return;
				}
				rightJoystickStartTime = Time.unscaledTime;
				leftJoystickUseShortWait = true;
				SetTabIndex(filterUI.submenuSelectRight());
			}
		}
		else if (Mathf.Abs(stickR.x) < joystickThreshold)
		{
			// Releasing the right stick resets both repeat timers and the short-wait flag.
			lastRightStickDirection = Direction_4Way.None;
			leftJoystickUseShortWait = false;
			leftJoystickStartTime = 0f;
			rightJoystickStartTime = 0f;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanPressControllerWestButton()
	{
		if (_confirmClearOpen || _wasConfirmClearOpen)
		{
			return false;
		}
		return MainMenuUI.canKnowledgePanelControl;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClickCancelCrafting()
	{
		// Removes one unit of the selected resource from the crafting queue. The sound plays only
		// if the FMOD bank is loaded.
		Crafting.CraftingManager.RemoveFromCraftQueue(selectedResourceType, 1);
		if (FMODUnity.RuntimeManager.HasBankLoaded("FMOD"))
		{
			FMODUnity.RuntimeManager.PlayOneShot(MainMenuUI.instance.mouseSelectSound.path);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetRecipeSlot(RecipeSlotUI newSlot, SchematicsRecipeData recipe, ResourceInfo info)
	{
		KnowledgeDataHolder.SchematicsUnlockType schematicsTypeByKnowledgeID = KnowledgeDataHolder.instance.GetSchematicsTypeByKnowledgeID(recipe.targetObject);
		// The craft tooltip is enabled only for slots backed by a resource.
		newSlot.craftTooltip.isEnabled = info != null;
		// A slot without a renderer is logged and left without a hover listener or target.
		if (newSlot.renderer == null)
		{
			UnityEngine.Debug.LogError("No renderer attached to recipe slot " + newSlot.gameObject.name + ", using category " + schematicsTypeByKnowledgeID);
			return;
		}
		// Each call adds another hover listener that refreshes the selection.
		newSlot.GetComponent<MouseInteraction>().hoverEvent.AddListener(delegate
		{
			UpdateSelectionState();
		});
		newSlot.GetComponentInChildren<KnowledgeUIRenderer>(true).ManualInit(recipe.targetObject);
		newSlot.name = PlayerState.instance.GetAdjustedName(recipe.targetObject, KnowledgeName.InUIType.Craft);
		// The renderer's position, rotation and scale are saved before attachment overrides run
		// and restored after. Overrides can change other state but not these three.
		Vector3 position = newSlot.renderer.transform.position;
		Vector3 eulerAngles = newSlot.renderer.transform.eulerAngles;
		Vector3 localScale = newSlot.renderer.transform.localScale;
		// Attachment overrides are applied only when the slot has no resource info.
		if (info == null)
		{
			KnowledgeAttachmentOverrides component = recipe.targetObject.GetComponent<KnowledgeAttachmentOverrides>();
			if (component)
			{
				component.ApplyForOnlyRenderer(newSlot.renderer.transform, null, KnowledgeAttachmentOverrides.AttachmentLocation.Zone);
			}
		}
		newSlot.renderer.transform.position = position;
		newSlot.renderer.transform.eulerAngles = eulerAngles;
		newSlot.renderer.transform.localScale = localScale;
		newSlot.targetObject = recipe.targetObject;
		newSlot.DoStuff();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public RecipeSlotUI GetNewRecipeSlot(SchematicsRecipeData recipe, ResourceInfo info)
	{
		// Takes a slot from MemoryPools and parents it under content without keeping world
		// position. It then resets the scale and records the slot in _slotsPool.
		RecipeSlotUI recipeSlotUI = MemoryPools.Get(recipeSlotPrefab);
		recipeSlotUI.transform.SetParent(content, false);
		recipeSlotUI.transform.localScale = Vector3.one;
		_slotsPool.Add(recipeSlotUI);
		return recipeSlotUI;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public RecipeGroupUI GetNewRecipeGroup(SchematicsSubHeader header)
	{
		RecipeGroupUI recipeGroupUI = MemoryPools.Get(recipeGroupPrefab);
		recipeGroupUI.transform.SetParent(content, false);
		recipeGroupUI.transform.localScale = Vector3.one;
		_headerRowsPool.Add(recipeGroupUI);
		return recipeGroupUI;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector2Int GetClosestSlotCoordFromYPosition(float yPosition)
	{
		// Maps a scroll offset to a row with a y of zero or less. For example, 200 with 5 rows
		// gives ceil(2.33) = 3 and y = -3. Any value of 0 or below gives 0.
		int y = -Mathf.Clamp(Mathf.CeilToInt(yPosition / 86f), 0, Mathf.Max(0, _numSlotRows - 1));
		return new Vector2Int(0, y);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateCancelCraftingButton()
	{
		Crafting.CraftingManager.CraftingQueueInfo craftingQueue = Crafting.CraftingManager.GetCraftingQueue();
		// A missing or empty queue hides the prompt.
		if (craftingQueue == null || craftingQueue.currentQueue == null || craftingQueue.currentQueue.Count <= 0)
		{
			clearQueuePrompt.Hide();
			return;
		}
		clearQueuePrompt.Show(combinedMenuUI.isOpen);
		// The prompt label names the currently selected filter tab and uses the P key.
		clearQueuePrompt.Init(String.Format("Clear {0} Queue", filterUI.filterUnits[filterUI.selectedIndex].tag), KeyCode.P);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RebuildLayout()
	{
		// The filter's recipe set is refreshed only when the filter reports itself valid.
		if (filterUI.IsValid())
		{
			filterUI.CurrentRecipeSet = Crafting.CraftingManager.allRecipesByCategory;
		}
		// The loop runs backwards so RemoveAt does not shift entries not yet visited. Only indices
		// below the previous used count are hidden, moved to the origin and released.
		for (int i = _slotsPool.Count - 1; i >= 0; i--)
		{
			RecipeSlotUI recipeSlotUI = _slotsPool[i];
			if (i < _numSlotsUsed)
			{
				recipeSlotUI.Hide();
				recipeSlotUI.transform.localPosition = new Vector3(0f, 0f);
				MemoryPools.Release(_slotsPool[i]);
				_slotsPool.RemoveAt(i);
			}
		}
		for (int num = _headerRowsPool.Count - 1; num >= 0; num--)
		{
			if (num < _numHeaderRowsUsed)
			{
				MemoryPools.Release(_headerRowsPool[num]);
				_headerRowsPool.RemoveAt(num);
			}
		}
		for (int num2 = _emptyBackdropsPool.Count - 1; num2 >= 0; num2--)
		{
			if (num2 < _numEmptyBackdropsUsed)
			{
				MemoryPools.Release(_emptyBackdropsPool[num2]);
				_emptyBackdropsPool.RemoveAt(num2);
			}
		}
		// Zeroing the counters and _slotsIndices lets the next AddHeader or AddSlot start at the
		// first cell.
		_numSlotsUsed = 0;
		_numHeaderRowsUsed = 0;
		_numEmptyBackdropsUsed = 0;
		_curPlacementIndex = 0;
		_curHeight = 0f;
		_slotsIndices.Clear();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public RecipeSlotUI AddSlot(SchematicsRecipeData recipe, ResourceInfo res)
	{
		RecipeSlotUI newSlot = GetNewRecipeSlot(recipe, res);
		SetRecipeSlot(newSlot, recipe, res);
		// The sibling index follows the placement index. A negative placement index falls back to
		// the new used count.
		int curPlacementIndex = _curPlacementIndex;
		int numSlotsUsed = _numSlotsUsed + 1;
		_numSlotsUsed = numSlotsUsed;
		newSlot.transform.SetSiblingIndex((curPlacementIndex < 0) ? numSlotsUsed : _curPlacementIndex);
		Vector2Int vector2Int = new Vector2Int(_curPlacementIndex % 8, _curPlacementIndex / 8);
		newSlot.gridCoords = vector2Int;
		// The label uses the resource's display name, or the adjusted craft name when there is no
		// resource.
		newSlot.nameText.text = (res != null) ? res.displayName : PlayerState.instance.GetAdjustedName(recipe.targetObject, KnowledgeName.InUIType.Craft);
		// Machine variants get one fixed label colour and all other recipes get another.
		newSlot.nameText.color = ((!(recipe.extraData is KnowledgeDataHolder.MachineVariant)) ? new Color(0.8901961f, 0.6352941f, 32f / 85f) : new Color(0.627451f, 0.66666675f, 0.553508f));
		newSlot.specialIcon.sprite = (recipe.extraData as KnowledgeDataHolder.MachineVariant)?.specialIcon;
		// The special icon is shown only when a machine variant supplies a sprite.
		newSlot.specialIcon.gameObject.SetActive(newSlot.specialIcon.sprite != null);
		newSlot.gameObject.SetActive(true);
		// IndexOf returns -1 for a null or unlisted resource, which marks the end for
		// TrySetCoordsByRes.
		_slotsIndices.Add(_curResInfoList.IndexOf(res));
		_curPlacementIndex++;
		return newSlot;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public RectTransform AddEmptySlotBackdrop()
	{
		// An already created backdrop at the current used count is reused. Otherwise a new one
		// comes from MemoryPools and is appended to the pool.
		bool fromPool = _emptyBackdropsPool != null && _emptyBackdropsPool.Count > _numEmptyBackdropsUsed;
		RectTransform rectTransform = (fromPool ? _emptyBackdropsPool[_numEmptyBackdropsUsed] : MemoryPools.Get(emptySlotPrefab));
		rectTransform.transform.SetParent(backdropsParent, false);
		rectTransform.transform.localScale = Vector3.one;
		int numEmptyBackdropsUsed = _numEmptyBackdropsUsed;
		_numEmptyBackdropsUsed = numEmptyBackdropsUsed + 1;
		if (!fromPool)
		{
			_emptyBackdropsPool.Add(rectTransform);
		}
		return rectTransform;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FinishPreviousRow()
	{
		// Fills the rest of a partial row with backdrops. For example, placement 11 gives column
		// 3, so 5 backdrops are added and placement ends at 16.
		int num = _curPlacementIndex % 8;
		if (num != 0)
		{
			for (int i = num; i < 8; i++)
			{
				RectTransform rectTransform = AddEmptySlotBackdrop();
				// Each backdrop is placed after all pooled slots in sibling order.
				rectTransform.transform.SetSiblingIndex(_slotsPool.Count);
				_curPlacementIndex++;
				Vector2Int vector2Int = new Vector2Int(_curPlacementIndex % 8, _curPlacementIndex / 8);
				// The row is taken after incrementing and offset by the header height. For
				// example, placement 12 is row 1, so y = -86 - 28 = -114, and x stays 0.
				Vector2 anchoredPosition = new Vector2(0f, (float)(-vector2Int.y) * 86f - 28f);
				rectTransform.anchoredPosition = anchoredPosition;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddHeader(SchematicsSubHeader headerType)
	{
		RecipeGroupUI newRect = GetNewRecipeGroup(headerType);
		int curPlacementIndex = _curPlacementIndex;
		int numSlotsUsed = _numSlotsUsed + 1;
		_numSlotsUsed = numSlotsUsed;
		// Headers also increase _numSlotsUsed, which RebuildLayout compares against _slotsPool
		// indices. The sibling index is set before padding the row.
		newRect.transform.SetSiblingIndex((curPlacementIndex < 0) ? numSlotsUsed : _curPlacementIndex);
		// Pads the previous partial row so the header begins on a fresh row.
		FinishPreviousRow();
		newRect.thisText.text = KnowledgeDataHolder.instance.schematicsHeaderTextOverrides[headerType];
		newRect.thisText.color = KnowledgeDataHolder.instance.schematicsHeaderColorOverrides[headerType];
		newRect.transform.position = new Vector3(0f, 0f);
		newRect.transform.localPosition = new Vector3(0f, 0f);
		// Adds the header height to the running layout height.
		_curHeight += 28f;
		int numHeaderRowsUsed = _numHeaderRowsUsed + 1;
		_numHeaderRowsUsed = numHeaderRowsUsed;
		newRect.gameObject.SetActive(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Open()
	{
		isOpen = true;
		UpdateSelectionState();
		combinedMenuUI.ForceCenterMouse();
		// SetParent appends the cursor as the last child of its parent, so it draws above the
		// other children.
		Transform parent = highlightCursor.transform.parent;
		highlightCursor.transform.SetParent(null);
		highlightCursor.transform.SetParent(parent);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Close()
	{
		isOpen = false;
		// Closing hides the clear-queue prompt.
		clearQueuePrompt.Hide();
	}

	public partial class DisplayResourceSorter : IComparer<ResourceInfo>
	{
	}
}
