/*
 * Builds and drives one tab of the game settings menu. AddItem creates a row for each
 * GameModeItem, adds a sub-category header whenever the sub-category changes, and subscribes to
 * each row's selection. Selecting a row, opening the tab, or the first Update starts SetItemOnTop.
 * After a short wait, that coroutine uses the menu's current tab and the progression locks to
 * decide three things for the selected row: whether its override is forced on, whether it stays
 * interactable, and how its override toggle is labelled. NavigateSelection reads the current
 * position from the EventSystem, while SelectedItem is kept current through the rows' OnSelected
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;
using UnityEngine.Rendering.PostProcessing;
using TMPro;
using GPUInstancer;

public partial class GameSettingsUIContent : MonoBehaviour
{
    /// <summary>
    /// Rows are kept in the order they were created under itemsParent, and NavigateSelection walks
    /// this list in that order.
    /// </summary>
    public List<GameSettingsUIItem> UIItems { get; set; } = new List<GameSettingsUIItem>();
    public GameSettingsUIItem SelectedItem { get; set; } = null;

    public event Action<GameSettingsUIItem> OnItemDeselected;
    public event Action<GameSettingsUIItem> OnItemSelected;
    public event Action<GameSettingsUIItem> OnItemOverridden;

    [SerializeField]
    public RectTransform itemsParent;
    [SerializeField]
    public GameObject itemPrefab;
    [SerializeField]
    public GameObject subCategoryPrefab;
    public ScrollRect _scrollRect;

    public bool _didInitLayout = false;
    public NewGameUI _menu;
    public string _lastCategoryAdded;
    /// <summary>
    /// Each header keeps its text component together with the untranslated sub-category string, so
    /// RefreshLocalization translates from the source text and never from text that is already
    /// translated.
    /// </summary>
    public List<(TextMeshProUGUI, string)> _subCategoryHeaders = new List<(TextMeshProUGUI, string)>();

    /// <summary>
    /// This reads the first child's activeInHierarchy, so it is also false while this object or one
    /// of its parents is inactive, even after SetIsVisible(true).
    /// </summary>
    public bool IsVisible => transform.GetChild(0).gameObject.activeInHierarchy;

    public void Init(NewGameUI menu, string categoryDisplayName)
    {
        _menu = menu;
        Category = categoryDisplayName;
    }

    public GameSettingsUIItem AddItem(GameModeItem item)
    {
        // A header is added only when the sub-category differs from the previous item's. A null
        // sub-category also overwrites _lastCategoryAdded, so the sequence A, A, null, A produces
        // two headers for A.
        if (item.SubCategory != null && _lastCategoryAdded != item.SubCategory)
        {
            Transform subCategoryHeader = Instantiate(subCategoryPrefab, itemsParent).transform;
            TextMeshProUGUI textMesh = subCategoryHeader.GetComponentInChildren<TextMeshProUGUI>(true);

            _subCategoryHeaders.Add((textMesh, item.SubCategory));
        }

        _lastCategoryAdded = item.SubCategory;

        GameObject itemGameObject = Instantiate(itemPrefab, itemsParent);
        GameSettingsUIItem uiItem = itemGameObject.GetComponent<GameSettingsUIItem>();
        uiItem.SetItem(_menu, item);

        UIItems.Add(uiItem);

        // This subscription keeps SelectedItem current and re-runs SetItemOnTop whenever a row
        // becomes selected.
        uiItem.OnSelected += OnUIItemSelected;

        return uiItem;
    }

    public void SetIsVisible(bool isSelected)
    {
        // Only the first child is toggled, so this component stays active and its Update and
        // coroutines keep running.
        transform.GetChild(0).gameObject.SetActive(isSelected);

        if (isSelected)
            OnMenuOpenOnThisTab();
    }

    public void ResetAllSettingsToDefault()
    {
        foreach (var settingsUIItem in UIItems)
        {
            settingsUIItem.ResetToDefault();
        }
    }

    public void NavigateSelection(int direction)
    {
        if (SelectedItem != null)
        {
            // The start index comes from the EventSystem's selected object; SelectedItem is only
            // checked for null. The index wraps at both ends: with 5 rows, +1 from index 4 gives 0
            // and -1 from index 0 gives 4.
            int itemIndex = GetSelectedItemIndex() + direction;

            if (itemIndex < 0)
                itemIndex = UIItems.Count - 1;

            if (itemIndex >= UIItems.Count)
                itemIndex = 0;

            UIItems[itemIndex].SetIsSelected(true);
        }
    }

    public void OnMenuOpenOnThisTab()
    {
        if (UIItems.Count == 0)
            return;

        // An existing selection is kept, and only a tab with no selected row gets its first row
        // selected.
        if (!UIItems.Any(x => x.IsSelected))
            UIItems[0].SetIsSelected(true);

        // The coroutine starts even when a row was already selected, so the selected row's
        // override state is recalculated each time the tab opens.
        StartCoroutine(SetItemOnTop());
    }

    public void RefreshLocalization()
    {
        foreach (var item in UIItems)
        {
            item.RefreshLocalization();
        }

        foreach ((TextMeshProUGUI tmp, string text) in _subCategoryHeaders)
            tmp.text = text.ToLocalized();
    }

    public void OnEnable()
    {
        _scrollRect = GetComponentInChildren<ScrollRect>(true);
    }

    public void Update()
    {
        // _didInitLayout is never cleared, so this layout pass runs only on the first Update.
        if (!_didInitLayout)
        {
            _didInitLayout = true;
            StartCoroutine(SetItemOnTop());
        }
    }

    public void OnUIItemSelected(GameSettingsUIItem item)
    {
        SelectedItem = item;
        StartCoroutine(SetItemOnTop());
    }

    public int GetSelectedItemIndex()
    {
        // Single throws when no row, or more than one row, is the EventSystem's current selected
        // object, so callers need a focused row of this tab.
        return UIItems.IndexOf(UIItems.Single(x => x.gameObject == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject));
    }

    public IEnumerator SetItemOnTop()
    {
        // Three frames are skipped and the canvases rebuilt before any row state is read, so
        // layout changes made in the frames that started this coroutine are applied first.
        yield return null;
        yield return null;
        yield return null;

        Canvas.ForceUpdateCanvases();

        GameSettingsUIItem itemUI = SelectedItem;

        if (itemUI == null)
            yield break;

        GameSettingsTab tab = _menu.m_gameSettingsTabs[_menu.GetSelectedTabIndex()];
        int tabIndex = _menu.GetSelectedTabIndex();
        // flag1 marks the tabs whose override toggle stays visible with an "Override: value"
        // label: Multiplayer, or Endless when the selected tab index is 1.
        bool flag1 = tab == GameSettingsTab.Multiplayer;
        // flag2 decides whether the override is forced on. It starts true for Multiplayer,
        // Offline, or Endless at index 1, and the checks below can only keep it or clear it.
        bool flag2 = flag1 || tab == GameSettingsTab.Offline;

        if (!flag1)
        {
            flag1 = tab == GameSettingsTab.Endless && tabIndex == 1;
        }

        if (!flag2 && tab == GameSettingsTab.Endless && tabIndex == 1)
        {
            flag2 = true;
        }

        switch (itemUI.SettingsItem.ControlType)
        {
            case EGameModeSettingControlType.Checkbox:
                // GetValueOrDefault() treats an unset map-settings unlock as false, so checkbox
                // rows lose the forced override when the unlock is either false or null.
                if (flag2 && MenuProgressionLock.Unlocked_MapSettings.GetValueOrDefault() == false)
                {
                    flag2 = false;
                }
                break;
            default:
                break;
        }

        // These two rows, matched by their exact display names, keep the forced override only on
        // the Offline tab.
        if (flag2 && itemUI.SettingsItem.DisplayName == "Pollution Type" || flag2 && itemUI.SettingsItem.DisplayName == "Pollutions Strategically")
        {
            flag2 = tab == GameSettingsTab.Offline;
        }

        if (flag2 && MenuProgressionLock.Is_Unlocked(itemUI.SettingsItem.ProgressionLockedByCode))
        {
            flag2 = false;
        }

        // A forced row with a positive Hotbar_Items_Total becomes non-interactable. Every other
        // case turns interaction back on, so a row locked on one pass is unlocked again on a later
        // pass.
        if (flag2 && itemUI.SettingsItem.Hotbar_Items_Total > 0)
        {
            itemUI.SetIsInteractable(false);
        }
        else
        {
            itemUI.SetIsInteractable(true);
        }

        itemUI.SetIsOverrideOn(flag2);
        // The toggle is hidden only when the override is forced and flag1 is false, which can
        // happen only on Offline; on Multiplayer and on Endless at index 1 it stays visible.
        itemUI.m_overrideToggle.gameObject.SetActive(!flag2 || flag1);

        if (flag1)
        {
            // A child named "Text" must exist under the toggle; otherwise Find returns null and
            // the GetComponent call throws.
            TextMeshProUGUI component = itemUI.m_overrideToggle.transform.Find("Text").GetComponent<TextMeshProUGUI>();

            string text = "Override".ToLocalized();
            string enableText = "Enable".ToLocalized();
            string disableText = "Disable".ToLocalized();

            if (itemUI.SettingsItem.ControlType == EGameModeSettingControlType.Slider)
            {
                string value = itemUI.FormatSliderValue(itemUI.GetValue());
                // The localizer component is switched off while the label shows a composed text
                // such as the localized "Override" followed by ": " and FormatSliderValue's text.
                // It is switched back on for other control types.
                component.GetComponent<LocalizedTextMeshProUGUI>().enabled = false;

                component.text = text + ": " + value;
            }
            else if (itemUI.SettingsItem.ControlType == EGameModeSettingControlType.Checkbox)
            {
                component.GetComponent<LocalizedTextMeshProUGUI>().enabled = false;
                // Any non-zero value shows the localized "Enable", and zero shows "Disable".
                component.text = text + ": " + (itemUI.GetValue() != 0f ? enableText : disableText);
            }
            else
            {
                component.GetComponent<LocalizedTextMeshProUGUI>().enabled = true;
            }
        }
    }
}
