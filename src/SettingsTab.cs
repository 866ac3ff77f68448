/*
 * Drives one tab of the settings menu. It holds the GameSettingUI rows it shows, sizes its scroll
 * content to fit them, and maps the scrollbar position to the highlighted row. Init wires the
 * click callback and a scrollbar listener, so from then on every scrollbar change reselects a row
 * through ForceLayoutUpdateFromScrollbar. RefreshLayout replaces the rows, resizes the content and
 * shows the scrollbar only when the content overflows the viewport. SetSelectedCarat and
 * ForceLayoutUpdateFromScrollbar are inverse mappings, so writing a row index to the scrollbar
 * also selects that row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;
using Rewired.Data;
using NaughtyAttributes;

public class SettingsTab : MonoBehaviour
{
    #region INSPECTOR FIELDS
    [Header("Data")]
    [SerializeField] public string tabTitle;
    [ReadOnly] public GameSettingUI[] options;

    [Header("UI Elems")]
    [SerializeField] public CanvasGroup _mainCG;
    [SerializeField] public TextMeshProUGUI _tabText;
    [SerializeField] public RectTransform _contentXfm;

    [Space(10)]
    [SerializeField] public CanvasGroup selectedCG;
    [SerializeField] public CanvasGroup unselectedCG;
    [SerializeField] public CanvasGroup hoverCG;

    [Space(10)]
    [SerializeField] public MouseInteraction mouseInteraction;

    [Space(10)]
    [SerializeField] public ScrollRect scrollRect;
    [SerializeField] public Scrollbar scrollbar;
    [SerializeField] public RectTransform scrollViewport;

    [Space(10)]
    [SerializeField] public float settingHeight;
    [SerializeField] public float settingPadding;
    #endregion

    #region PRIVATE FIELDS
    public bool selected = false;
    /// <summary>
    /// Index into options of the highlighted row, derived from the scrollbar value in
    /// ForceLayoutUpdateFromScrollbar.
    /// </summary>
    public int _optionSelected = 0;
    #endregion

    #region PROPERTIES
    public int numOptions { get { return options.Length; } }
    public int optionSelectedInt { get { return _optionSelected; } }
    /// <summary>
    /// Indexes options directly, so it needs a non-empty array and an in-range _optionSelected.
    /// </summary>
    public SettingsOptions optionSelected { get { return options[_optionSelected].setting; } }
    #endregion

    #region PUBLIC INTERFACE
    public void Init(System.Action clickCB)
    {
        mouseInteraction.mouseLeftClickCallback = clickCB;
        // Fires for user drags and also for values written by SetSelectedCarat, so both paths end
        // by reselecting a row.
        scrollbar.onValueChanged.AddListener(value => ForceLayoutUpdateFromScrollbar());
    }

    public void Set(bool isSelected)
    {
        selected = isSelected;
        // The selected and unselected visuals are always set to opposite states.
        selectedCG.gameObject.SetActive(selected);
        unselectedCG.gameObject.SetActive(!selected);
    }

    public void RefreshLayout(GameSettingUI[] settings)
    {
        options = settings;
        RefreshText();

        // Example: 6 rows with settingHeight 40 and settingPadding 10 give 6 * 50 = 300 units of
        // content height.
        float contentHeight = numOptions * (settingHeight + settingPadding);

        _contentXfm.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentHeight);

        // Must come after the resize, because the overflow check reads the content's new rect
        // height.
        RefreshScrolling();
    }

    public void RefreshScrolling()
    {
        // Equal heights count as fitting, so the scrollbar hides in that case.
        bool scroll = scrollViewport.rect.height < _contentXfm.rect.height;
        scrollbar.gameObject.SetActive(scroll);
    }

    public void RefreshText()
    {
        _tabText.text = tabTitle;
    }

    public void SetFirstSelected()
    {
        // Passes the last index, which SetSelectedCarat turns into a scrollbar value of 0.
        SetSelectedCarat(numOptions - 1);
    }

    public void SetSelectedCarat(int index)
    {
        // Row 0 maps to 1 and the last row to 0. Example: 5 options and index 1 give 1 - 1/4 =
        // 0.75. A negative index is treated like its positive value.
        float targetPos = 1f - Mathf.Abs(index) / (numOptions - 1f);
        scrollbar.value = targetPos;
    }

    public void UpdateScrollViewPosition(RectTransform selectedRect)
    {
        // Gives the selected row's position relative to the viewport centre, scaled by the
        // viewport's world Y scale.
        var localPos = scrollViewport.InverseTransformPoint(selectedRect.position) *
                       scrollViewport.lossyScale.y;

        float selectedItemPos = Mathf.Abs(localPos.y);
        float relativeTop = scrollViewport.rect.height / 2f;
        float relativeBottom = relativeTop - scrollViewport.rect.height;

        var checkPos = (selectedRect.rect.height / 2f);
        // selectedItemPos is an absolute distance, so this compares the row's far edge with half
        // the viewport height. Example: a 400-tall viewport and a 50-tall row 190 from the centre
        // give 190 + 25 > 200, so the content moves.
        if (selectedItemPos + checkPos > -relativeBottom)
        {
            //  Scroll Down We've gone out of Bounds below.
            var newPos = _contentXfm.anchoredPosition.y -
                         ((selectedItemPos - relativeBottom) + checkPos);
            _contentXfm.anchoredPosition = new Vector3(
                _contentXfm.anchoredPosition.x,
                newPos,
                _contentXfm.position.z
            );
        }
        else if (-selectedItemPos - checkPos < -relativeTop)
        {
            //  Scroll Up: We've gone out of Bounds Above.
            var newPos = _contentXfm.anchoredPosition.y -
                         ((selectedItemPos + relativeTop) - checkPos);
            _contentXfm.anchoredPosition = new Vector3(
                _contentXfm.anchoredPosition.x,
                newPos,
                _contentXfm.position.z
            );
        }
    }

    public void ForceLayoutUpdateFromScrollbar()
    {
        // Inverse of SetSelectedCarat: for 5 options a value of 0.5 gives (1 - 0.5) * 4 = row 2.
        int index = Mathf.RoundToInt((1f - scrollbar.value) * (numOptions - 1f));
        // The next loop calls SetSelected on every row, true only for this index, so at most one
        // row stays highlighted.
        _optionSelected = index;

        for (int i = 0; i < options.Length; i++)
        {
            if (index == i) 
                options[i].SetSelected(true);
            else
                options[i].SetSelected(false);
        }
    }

    public void HoverOn()
    {
        
    }

    public void HoverOff()
    {
        
    }

    public void OnMenuClose()
    {
    }
    #endregion
}
