/*
 * Keeps a row of filter tabs. Each FilterUnit has a selected mask, left and right unselected masks
 * and a hover highlight. The selected index drives the visuals: tabs left of it show the left
 * mask, the selected tab shows its selected mask, and tabs to its right show the right mask. Init
 * wires each tab's mouse callbacks, and a click passes the tab's tag to
 * RecipePageUI._AddInventoryVisibleTag. Set changes the selection and plays a sound. currentTag
 * yields the selected tab's SchematicsHeader, or null when the index is out of range.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public partial class TabFilterUI
{
    [Serializable] public class FilterUnit
    {
        [SerializeField] public string _tag;
        public SchematicsHeader filterType;

        [SerializeField] public CanvasGroup selectedMask;
        [SerializeField] public CanvasGroup leftUnselectedMask;
        [SerializeField] public CanvasGroup rightUnselectedMask;

        [SerializeField] public Transform _mainXfm;
        [SerializeField] public MouseInteraction _mouseInteraction;
        [SerializeField] public CanvasGroup _highlight;

        public string tag { get { return _tag; } }
        public Transform mainXfm { get { return _mainXfm; } }
        public MouseInteraction mouseInteraction { get { return _mouseInteraction; } }

        public void Select(bool selected, bool isLeft)
        {
            // Exactly one of the three masks ends up active: the selected mask, or the left or
            // right unselected mask chosen by isLeft.
            selectedMask.ToggleActiveState(selected);
            rightUnselectedMask.ToggleActiveState(!selected && !isLeft);
            leftUnselectedMask.ToggleActiveState(!selected && isLeft);
        }

        public void ToggleHighlight(bool isOn)
        {
            _highlight.ToggleActiveState(isOn);            
        }
    }

    [SerializeField] public List<FilterUnit> filterUnits;
    public int _selectedIndex;

    public int numFilters { get { return filterUnits.Count; } }
    /// <summary>
    /// True only while _selectedIndex is in range and that unit's filterType is non-null.
    /// </summary>
    public bool hasFilterSet { get { return !(currentTag is null); } }
    public SchematicsHeader currentTag { get {
        if (_selectedIndex < 0 || _selectedIndex >= numFilters)
            return null;

        return filterUnits[_selectedIndex].filterType;
    } }

    /// <summary>
    /// Assigning goes through Set, so it plays the tab sound and refreshes the masks unless the
    /// index is unchanged.
    /// </summary>
    public int selectedIndex{ get { return _selectedIndex; } set { Set(value); } }

    #region PUBLIC INTERFACE
	public void Init(RecipePageUI recipePageUI)
	{
        for (int i = 0; i < numFilters; i++)
        {
            TabFilterUI.FilterUnit fu = filterUnits[i];

            // Resets to the right-unselected state, which the next two lines override. Example:
            // with _selectedIndex 2, tabs 0 and 1 show left, tab 2 shows selected and the rest
            // show right.
            fu.Select(false, false);

            if (i < _selectedIndex) { fu.Select(false, true); }
            if (i == _selectedIndex) { fu.Select(true, false); }

            // Copies the loop variable so each closure captures its own tab index rather than the
            // shared loop counter.
            int index = i;

            fu.mouseInteraction.Init(() => // When mouse hovers over
                                            {
                                                filterUnits[index].ToggleHighlight(true);
                                            },
                                            () => // When mouse leaves
                                            {
                                                filterUnits[index].ToggleHighlight(false);
                                            },
                                            () =>
                                            {
                                                // When mouse clicks
                                                recipePageUI._AddInventoryVisibleTag(filterUnits[index].tag);
                                            });
        }
	}

    public void Set(int index)
    {
        // Reselecting the current index returns early, so no sound plays and nothing changes.
        if (_selectedIndex == index) return;
        
        AudioManager.TryPlayOneShot(AudioDefines.instance.ui_filterTabChange);
        _selectedIndex = index;

        for (int i = 0; i < numFilters; i++)
        {
            TabFilterUI.FilterUnit fu = filterUnits[i];
            fu.Select(false, false);

            if (i < _selectedIndex) { fu.Select(false, true); }
            if (i == _selectedIndex) { fu.Select(true, false); }
        }
    }

    public Transform GetTabHeader(int index)
    {
        return filterUnits[index].mainXfm;
    }

    public int GetIndexForFilter(SchematicsHeader filter)
    {
        for (int i = 0; i < numFilters; i++)
        {
            var filterUnit = filterUnits[i];
            // Compares by filterName, not by reference. Returns -1 when no tab matches.
            if (filter.filterName == filterUnit.filterType.filterName)
                return i;
        }

        return -1;
    }
    #endregion

    public class FilterUnitSorter : IComparer<SortableFilterUnit>
    {
        public int Compare(SortableFilterUnit x, SortableFilterUnit y)
        {
            // Sorts by distanceFromSelected in descending order, so the farthest units come first
            // and equal distances compare as equal.
            if (x.distanceFromSelected == y.distanceFromSelected) return 0;
            return x.distanceFromSelected > y.distanceFromSelected ? -1 : 1;
        }
    }

    public class SortableFilterUnit
    {
        public TabFilterUI.FilterUnit filterUnit;
        public int distanceFromSelected;
    }
}
