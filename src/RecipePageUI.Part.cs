/*
 * Drives the crafting page: Update ticks the craft queue, takes keyboard crafting while focused
 * and rebuilds the layout when flagged. LayOutRecipes turns the filter's current tag groups into
 * headers and slots, then SetCoords clamps the selection, aims the scroll and refreshes the
 * inspector; selection lives in _selectedCoords and is resolved to a slot on each read.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class RecipePageUI
{
	public ResourceInfo selectedResourceType
	{
		get
		{
			for (int i = 0; i < _slotsPool.Count && i < _slotsIndices.Count; i++)
			{
				if (_slotsPool[i].gridCoords.Equals(_selectedCoords) && _slotsIndices[i] >= 0)
				{
					return _curResInfoList[_slotsIndices[i]];
				}
			}
			return null;
		}
	}

	public SchematicsRecipeData selectedRecipe => _slotsPool.Find(slot => slot.gridCoords.Equals(_selectedCoords))?.recipe;

	public void Awake()
	{
		filterUI.Init(this);
	}

	public void Update()
	{
		// Runs before the isOpen check, so queued crafts advance while the page is closed.
		Crafting.CraftingManager.UpdateCraftQueue(Time.deltaTime);
		if (!isOpen)
		{
			return;
		}
		if (hasFocus)
		{
			ProcessJoystick();
			// Space crafts 1, AltGr 5, B as many as the inventory allows; no key gives 0, which
			// Craft ignores.
			Craft(Input.GetKeyDown(KeyCode.Space) ? 1 : Input.GetKeyDown(KeyCode.AltGr) ? 5 : Input.GetKeyDown(KeyCode.B) ? GetCraftableCount(selectedRecipe) : 0);
		}
		// Read before UpdateCraftingPage, so the rebuild follows the flag's value at frame start.
		bool rebuild = _needRebuildList;
		UpdateCraftingPage();
		if (rebuild)
		{
			LayOutRecipes();
		}
	}

	public void LayOutRecipes()
	{
		_curResInfoList.Clear();
		_numSlotRows = 0;
		// Without a filter, recipe set or matching tag the page stays empty, and height and
		// selection are left unchanged.
		if (!filterUI.hasFilterSet || filterUI.CurrentRecipeSet == null || !filterUI.CurrentRecipeSet.TryGetValue(filterUI.currentTag, out Dictionary<SchematicsSubHeader, List<SchematicsRecipeData>> groups))
		{
			return;
		}
		foreach (List<SchematicsRecipeData> recipes in groups.Values)
		{
			foreach (SchematicsRecipeData recipe in recipes)
			{
				_curResInfoList.Add(ResourceInfo.GetInfo(recipe.resultId));
			}
		}
		_curResInfoList.Sort(_resInfoSorter ?? new DisplayResourceSorter());
		foreach (KeyValuePair<SchematicsSubHeader, List<SchematicsRecipeData>> group in groups)
		{
			AddHeader(group.Key);
			foreach (SchematicsRecipeData recipe in group.Value)
			{
				AddSlot(recipe, ResourceInfo.GetInfo(recipe.resultId)).recipe = recipe;
			}
		}
		FinishPreviousRow();
		// Rows come from the final placement index, e.g. index 12 with 4 columns gives 3 rows.
		_numSlotRows = _curPlacementIndex / NUM_COLUMNS;
		_curHeight += _numSlotRows * SLOT_HEIGHT;
		content.sizeDelta = new Vector2(content.sizeDelta.x, _curHeight);
		SetCoords(_selectedCoords);
	}

	public void SetCoords(Vector2Int coords)
	{
		int rows = Mathf.Max(_numSlotRows, 1);
		// Rows is at least 1; scroll is 1 at the top row and 0 at the last, e.g. row index 2 of 5
		// rows gives 0.5.
		_selectedCoords = new Vector2Int(Mathf.Clamp(coords.x, 0, NUM_COLUMNS - 1), Mathf.Clamp(coords.y, 0, rows - 1));
		_targetScroll = rows > 1 ? 1f - (float)_selectedCoords.y / (rows - 1) : 1f;
		highlightCursor.alpha = isOpen && selectedResourceType != null ? 1f : 0f;
		highlightCursorXfm.anchoredPosition = new Vector2(_selectedCoords.x * SLOT_HEIGHT, -_selectedCoords.y * SLOT_HEIGHT);
		UpdateInspector();
	}

	public void SetTabIndex(int index)
	{
		if (index < 0 || index >= filterUI.numFilters)
		{
			return;
		}
		if (_tabScrollPositions == null)
		{
			_tabScrollPositions = new Dictionary<int, float>();
		}
		// Saves the old tab's scroll position before switching; the layout is rebuilt on the next
		// Update.
		_tabScrollPositions[selectedFilterIndex] = scrollbar.value;
		selectedFilterIndex = index;
		filterUI.Set(index);
		_needRebuildList = true;
	}

	public void _AddInventoryVisibleTag(string tag)
	{
		// An unknown tag gives index -1, which SetTabIndex ignores.
		SetTabIndex(filterUI.filterUnits.FindIndex(f => f.tag == tag));
	}

	public void UpdateSelectionState()
	{
		// Moves to the hovered slot, or keeps the current coordinates when none is hovered.
		SetCoords(_slotsPool.Find(slot => slot.GetComponent<MouseInteraction>().isHovered)?.gridCoords ?? _selectedCoords);
	}

	public void InitRenderTexture()
	{
		renderCamera.enabled = true;
		renderImage.enabled = true;
	}

	public void UpdateInspector()
	{
		ResourceInfo selected = selectedResourceType;
		inspectorContentMask.alpha = selected != null ? 1f : 0f;
		inspectorNoRecipeMask.alpha = selected != null ? 0f : 1f;
		if (selected == null)
		{
			return;
		}
		resourceName.text = selected.displayName;
		resourceIcon.sprite = selected.icon;
		cancelCraftingButton.alpha = Crafting.CraftingManager.IsResourceInCraftingQueue(selected) ? 1f : 0f;
		SchematicsRecipeData recipe = selectedRecipe;
		InventoryWrapper inventory = Player.instance.networkedPlayer.serverInventory;
		for (int i = 0; i < ingredientListUnits.Count; i++)
		{
			// Units past the ingredient count, or all units when no recipe is selected, are
			// hidden.
			ingredientListUnits[i].gameObject.SetActive(recipe != null && i < recipe.resIds.Length);
			if (ingredientListUnits[i].gameObject.activeSelf)
			{
				ingredientListUnits[i].Set(ResourceInfo.GetInfo(recipe.resIds[i]), recipe.resAmounts[i], inventory.GetResourceAmount(recipe.resIds[i]) >= recipe.resAmounts[i]);
			}
		}
	}

	public int GetCraftableCount(SchematicsRecipeData recipe)
	{
		int count = recipe != null ? int.MaxValue : 0;
		for (int i = 0; recipe != null && i < recipe.resIds.Length; i++)
		{
			// Integer division per ingredient, minimum kept; e.g. needing 3 and 2 while holding 10
			// and 3 gives min(3, 1) = 1.
			count = Mathf.Min(count, Player.instance.networkedPlayer.serverInventory.GetResourceAmount(recipe.resIds[i]) / recipe.resAmounts[i]);
		}
		return count;
	}

	public void Craft(int count)
	{
		if (count > 0 && selectedRecipe != null)
		{
			Crafting.CraftingManager.AddToCraftQueue(selectedRecipe, count);
			UpdateInspector();
		}
	}

	public partial class DisplayResourceSorter
	{
		public int Compare(ResourceInfo x, ResourceInfo y)
		{
			// Orders ascending by UniqueId.
			return x.UniqueId.CompareTo(y.UniqueId);
		}
	}
}
