using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using NaughtyAttributes;

/// <summary>
/// Constructs a customizeable dropdown entry list.
/// This script resides on the parent GameObject in the whole prefab structure.
/// </summary>
public partial class DropdownUI : MonoBehaviour 
{

    //--------------------------------------------------------------------------------

    #region Inspector Settings

    [Header("Transform to Parent To while Showing")]
    [SerializeField] public RectTransform orderingTransformParent;

    [Header("Component Connections")]
    [SerializeField] public RectTransform           listParent;         // The parent object which holds all dropdown options, typically just holder
    [SerializeField] public CanvasGroup             listCanvasGroup;    // Canvas group for the options list
    [SerializeField] public Scrollbar               scrollbar;          // Reference to the scroll bar slider
    [SerializeField] public RectTransform           viewportBounds;     // The viewport size that lets us see a certain range of the dropdown choice list
    [SerializeField] public ScrollRect              scrollRect;         // ScrollRect component on the parent to update CanvasRect as scroll is update
    [SerializeField] public Button                  openButton;         // The button that calls the dropdown open

    [Header("Option Button Prefab")]
    [SerializeField] public DropdownOptionUI        listOptionPrefab;   // The option prefab / instance to assign labels to this dropdown

    [Header("UI Settings")]
    [SerializeField] public TextMeshProUGUI         selectedValueLabel; // This label holds the currently selected option for when the dropdown isn't shown
    [SerializeField] public float                   offsetEntry;        // The height + padding of each of the dropdown entries
    [SerializeField] public float                   scrollSpeed;        // Optionally animates the scroll bar as you navigate options via buttons
    [SerializeField] public bool                    enableLocalization; // Turn this off if you don't wish to use Localization on button options, and just hardcode strings
    [SerializeField] public bool                    playAudio; // are button interactions playing audio?

    // Callbacks...  Setup from the UISlotMachine script above
    public Action<int, string>  OnSelection;
    public Action<int>          OnHighlightChanged;
    public Action               OnClose;

    #endregion

    //--------------------------------------------------------------------------------
    #region Public Vars

    // static stuff for managing "only one modal at a time"
    public static DropdownUI openDropdown;
    /// <summary>
    /// Static slot for the single open dropdown; ToggleList stores this instance on open and clears
    /// it on close, so at most one list shows at a time.
    /// </summary>
    public static DropdownUI OpenDropdown
    {
        // Get's the open dropdown, if there is one
        get 
        {
            return openDropdown;
        }

        // Set stores the open dropdown
        set
        {
            openDropdown = value;
        }
    }

    // The dropdown's state
    public bool             showingOptions_   = false;

    // UX setting for the currently selected option
    public int              curSelection      = 0;
    public int              highlightIndex    = -1;

    // List of options that can be selected
    public IList<string>        listEntries;

    // Cache of the dropdown options for easy selection
    public List<DropdownOptionUI>   options;

    // Optimizations (caching vars used in custom LateUpdate)
    public RectTransform        rectTransform;
    public RectTransform        originalTransformParent;
    public Vector3              orderingOffset;

    // Click blocker for when the dropdown is open
    public GameObject           _clickBlocker;

    #endregion

    //--------------------------------------------------------------------------------
    #region Public API

    public bool ShowingOptions { get { return showingOptions_; } }

    /// <summary>
    /// The setter maps null lists and indexes below zero or at or past Count to -1, meaning nothing
    /// selected; e.g. 5 on a 3-entry list gives -1.
    /// </summary>
    public int SelectedOption
    {
        get
        {
            return curSelection;
        }
        set
        {
            // allow negatives for out of bounds
            if (null == listEntries)
            {
                curSelection = -1;
            }
            else if (value < 0)
            {
                curSelection = -1;
            }
            else if (value >= listEntries.Count)
            {
                curSelection = -1;
            }
            else
            {
                curSelection = value;
            }

            // Update UI
            RefreshText();
            UpdateSelectedValueLabel();

            // Update highlight for the selected option
            if (0 <= curSelection && curSelection < options.Count)
                options[curSelection].SetHighlightState(true);
        }
    }


    /// <summary>
    /// Called when the dropdown is opened, and will update the options list with all alternative options
    /// </summary>
    /// <param name="list">List.</param>
    /// <param name="namePrefix">Name prefix.</param>
    public void InitList(IList<string> list, string namePrefix)
    {
        // Cache the current settings if they are the same list just (for style and things like the open button etc.)
        if (null != listEntries && list.Count == listEntries.Count)
        {
            // Same-length list: the old entries and their buttons are kept and only the selection
            // is clamped into range, e.g. -1 becomes 0 on a 4-entry list.
            var forwardSetting = curSelection;
            var backwardSetting = curSelection;

            // soft clamp the values
            if (curSelection >= list.Count)
                forwardSetting = list.Count - 1;

            if (curSelection < 0)
                backwardSetting = 0;

            listEntries = list;

            // The setter runs twice; the second value is the one that stays, so when curSelection
            // is past the end the forward clamp is overwritten and the setter maps it to -1.
            SelectedOption = forwardSetting;
            SelectedOption = backwardSetting;

        }
        else
        {
            // Clear the previous list option entries
            foreach (Transform child in listParent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            // Reset the options list
            options = new List<DropdownOptionUI>();

            // Create the dropdown entry UI for each list item...
            listEntries = list;
            int index = 0;
            foreach (string listLabel in listEntries)
            {
                var newEntry = GameObject.Instantiate(listOptionPrefab, listParent);
                newEntry.gameObject.name = namePrefix + "_" + index.ToString("");
                newEntry.text.text = listLabel;

                // propagate the UI References
                newEntry.listCanvasGroup = listCanvasGroup;
                // Copies index per iteration so each click handler keeps its own value instead of
                // sharing the counter.
                int optionIndex = index;
                newEntry.clickEvent.AddListener(() => { SelectedOption = optionIndex; SelectOption(); });
                options.Add(newEntry);

                // move the entry down..
                var xfm = newEntry.gameObject.GetComponent<RectTransform>();
                // Each entry moves by offsetEntry times its index, e.g. 30 with index 2 gives 60
                // on y; a negative offsetEntry stacks entries downward.
                xfm.localPosition = xfm.localPosition + new Vector3(0f, offsetEntry * index, 0f);

                // start off hidden
                newEntry.gameObject.SetActive(false);

                ++index;
            }

            // Reset the selection to nothing...
            curSelection = -1;
        }
    }

    /// <summary>
    /// This toggles the options list open and shut
    /// </summary>
    public void ToggleList(bool setOnClose = true)
    {
        var xfm = gameObject.GetComponent<RectTransform>();

        // are open..  so close
        if (ShowingOptions)
        {
            showingOptions_ = false;
    
            foreach (DropdownOptionUI entry in options)
            {
                entry.gameObject.SetActive(false);
            }
            UpdateSelectedValueLabel();
            HideClickBlocker();
            RefreshText();
            OpenDropdown = null;
            orderingOffset = new Vector3(0f, 0f, 0f);
            if (null != OnClose && setOnClose)
            {
                OnClose();
            }
        }
        // open the dropdown
        else
        {
            // Close any other dropdown that is still open before this one takes the slot
            if (null != OpenDropdown && OpenDropdown != this)
                OpenDropdown.ToggleList(false);

            // Show the click blocker first - ensures that the whole parent chain is active (scene may start with parents inactive
            showingOptions_ = true;
            // The blocker is a full-size invisible button under this object; clicking it anywhere
            // closes the list.
            ShowClickBlocker();

            // Now show all the buttons...
            foreach (DropdownOptionUI entry in options)
            {
                entry.gameObject.SetActive(true);
            }

            // more optimized if we store the original parent and do our ordering in LateUpdate 
            rectTransform = gameObject.GetComponent<RectTransform>();
            // Records the parent and the offset from it so LateUpdate can reparent for draw order
            // and come back; the parent must have a RectTransform.
            originalTransformParent = rectTransform.parent.GetComponent<RectTransform>();
            orderingOffset = rectTransform.localPosition - originalTransformParent.localPosition;
            ApplyOrdering();

            if (playAudio)
                AudioManager.TryPlayOneShot(AudioDefines.instance.ui_dropdownOpen);
            OpenDropdown = this;
        }
    }

    /// <summary>
    /// Will check if a valid index, so will just refresh labels and things for that specific index
    /// </summary>
    public void Set(string value)
    {
        int index = 0;
        foreach (var entry in listEntries)
        {
            if (entry == value)
            {
                Set(index);
                return;
            }

            index++;
        }

        Debug.LogWarning("Failed to set to a valid value: " + value);
    }

    /// <summary>
    /// Skips the bounds mapping the SelectedOption setter does, so an out-of-range index is stored
    /// as is.
    /// </summary>
    public void Set(int index)
    {
        curSelection = index;

        // Update everything
        RefreshText();
        UpdateSelectedValueLabel();

        // Update highlight for the selected option
        if (0 <= curSelection && curSelection < options.Count)
            options[curSelection].SetHighlightState(true);

        // Turn off the list
        Hide();
    }

    public void SetWithoutNotify(string value)
    {
        int index = 0;
        foreach (var entry in listEntries)
        {
            if (entry == value)
            {
                SetWithoutNotify(index);
                return;
            }

            index++;
        }
        
        Debug.LogWarning("Failed to set to a valid value: " + value);
    }

    /// <summary>
    /// OnSelection is cleared only while the list hides and is put back afterwards, so callers can
    /// set a value without hearing their own change.
    /// </summary>
    public void SetWithoutNotify(int index)
    {
        curSelection = index;

        // Update this view
        RefreshText();

        // Store a temp result, and hide our dropdown list in secret so the callback doesn't notify on change
        var oldCallback = OnSelection;
        OnSelection = null;

        UpdateSelectedValueLabel();

        // Update highlight for the selected option
        if (0 <= curSelection && curSelection < options.Count)
            options[curSelection].SetHighlightState(true);

        // Turn off the list
        Hide();

        // Restore the notification callback after we hide
        OnSelection = oldCallback;
    }

    /// <summary>
    /// Closes whichever dropdown is open, which may be another instance, and never fires OnClose.
    /// </summary>
    public void Hide()
    {
        if (null == openDropdown)
            return;

        openDropdown.ToggleList(false);
    }

    #endregion

    //--------------------------------------------------------------------------------
    #region Component Handlers

    public void RefreshText()
    {
        // Update highlight state for all entries...
        for (int i = 0; i < options.Count; i++)
        {
            // The selected entry is highlighted; the others get their label text reset to the list
            // entry.
            var cur = options[i];
            if (i == curSelection)
            {
                cur.SetHighlightState(true);
            }
            else
            {
                // Assumes options and listEntries have the same count; a longer options list would
                // index past the end.
                cur.text.text = listEntries[i];
            }
        }
    }

    /// <summary>
    /// Change the selection for UX
    /// </summary>
    /// <param name="diff">Diff.</param>
    public void StepSelection(int diff)
    {
        // Update the current selected in UX
        // Because of "Reset"..  in the case where there is no options list we deselect
        if (null == listEntries || listEntries.Count == 0)
        {
            curSelection = -1;
        }
        // Else we apply a forward or backward diff
        else
        {
            // Wraps around: stepping past the last entry goes to 0, stepping before 0 goes to the
            // last entry.
            curSelection += diff;

            // Also bounds checking for the stepper UX
            if (curSelection >= listEntries.Count)
                curSelection = 0;

            if (curSelection < 0)
                curSelection = listEntries.Count - 1;

            if (playAudio)
                AudioManager.TryPlayOneShot(AudioDefines.instance.mainMenu_NavigateTickFast);
        }

        // Update the label...
        UpdateSelectedValueLabel();

        RefreshText();
    }

    /// <summary>
    /// Callback that fires when an option button is pressed in the dropdown...
    /// </summary>
    public void SelectOption()
    {
        // Hides first, then reports the choice, so listeners see the list already closed.
        Hide();

        // Notify with the selection change...
        if (null != OnSelection)
        {
            // curSelection must be a valid index here; -1 would throw.
            OnSelection(curSelection, listEntries[curSelection]);
        }
    }

    public void UpdateSelectedValueLabel()
    {
        // With localization on, this label is left untouched.
        if (!enableLocalization)
        {
            if (null == selectedValueLabel)
                return;

            // An empty label is shown when there is no valid selection.
            if (null == listEntries || listEntries.Count == 0 || curSelection < 0 || curSelection >= listEntries.Count)
            {
                selectedValueLabel.text = "";
                return;
            }

            selectedValueLabel.text = listEntries[curSelection];
        }
    }

    #endregion

    //--------------------------------------------------------------------------------
    #region Scroll Handling

    public void RecenterScrollView(RectTransform xfm, RectTransform viewport, RectTransform content, Scrollbar bar, float entrySize = 30, float scrollSpeed = 5)
    {
        // hide scrollbar if we don't need it
        bar.gameObject.SetActive(content.rect.height > viewport.rect.height);

        // We're out of bounds...
        if (xfm.localPosition.y > viewport.rect.height * .5f)
        {
            // Scroll target once the entry passes half the viewport height, e.g. y 200, height
            // 150, entry 30 gives 80.
            var newY = xfm.localPosition.y - viewport.rect.height + entrySize;
            if (scrollSpeed > 0f)
            {
                iTween.ValueTo(this.gameObject, iTween.Hash(
                    "from", bar.value,
                    "to", newY,
                    "time", .5f / scrollSpeed,
                    "easetype", iTween.EaseType.easeInOutCubic,
                    "onupdatetarget", bar.gameObject,
                    "onupdate", "AnimateSlider",
                    "oncompletetarget", this.gameObject,
                    "oncomplete", "EndSlider",
                    "oncompleteparams", "Continue_"
                ));
            }
            else
            {
                bar.value = newY;
            }
        }

    }

    #endregion

    //--------------------------------------------------------------------------------
    #region Button Callbacks

    public void OnPressOpenListButton()
    {
        ToggleList();
    }

    #endregion

    //--------------------------------------------------------------------------------
    #region UX

    public void ShowClickBlocker()
    {
        _clickBlocker = new GameObject("ClickBlockerModal");
        var xfm = _clickBlocker.AddComponent<RectTransform>();
        xfm.SetParent(gameObject.transform);
        xfm.SetAsFirstSibling();
        xfm.anchorMin = Vector2.zero;
        xfm.anchorMax = Vector2.one;
        xfm.anchoredPosition = new Vector3(0, 0, 0);
        xfm.sizeDelta = new Vector3(0, 0, 0);

        var img = _clickBlocker.AddComponent<Image>();
        var btn = _clickBlocker.AddComponent<Button>();

        img.raycastTarget = true;
        img.color = new Color(0f, 0f, 0f, 0f);

        // On click closes the modal, if we're a modal...
        btn.onClick.AddListener(() => Hide());
    }

    public void HideClickBlocker()
    {
        // Destroy accepts null, so closing without a blocker does no harm.
        GameObject.Destroy(_clickBlocker);
        _clickBlocker = null;
    }

    /// <summary>
    /// While open, the control moves under orderingTransformParent so it draws above its siblings;
    /// otherwise it goes back under the stored parent, which is only set after the first open.
    /// </summary>
    public void LateUpdate()
    {
        // when we're showing..  we wanna put ourselves on the parent transform thats our furthest parent (for top ordering)
        if (ShowingOptions && null != orderingTransformParent)
        {
            rectTransform.SetParent(orderingTransformParent, true);
            rectTransform.localPosition = orderingTransformParent.localPosition + orderingOffset;
        }
        else
        {
            rectTransform.SetParent(originalTransformParent, true);
        }
    }

    #endregion
}
