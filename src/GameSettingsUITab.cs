/*
 * Drives one category tab of the game-settings screen. Each tab shows one of three looks: normal,
 * highlighted or selected. Mouse events set the highlight flag. A click hands selection to
 * NewGameUI, which then sets every tab's selected flag. Either flag change recolours the label and
 * background, shifts the content and toggles the selected-only object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable CS0618 // Type or member is obsolete

public class GameSettingsUITab : MonoBehaviour
{
    public enum EState { Normal, Highlighted, Selected}

    [SerializeField] public MouseInteraction m_mouseInteraction;
    [SerializeField] public TMPro.TextMeshProUGUI m_label;
    [SerializeField] public Image m_backgroundImage;
    [SerializeField] public RectTransform m_content;
    /// <summary>
    /// Horizontal anchored offset applied to m_content while the tab is selected. It drops back to
    /// zero when the tab is deselected.
    /// </summary>
    [SerializeField] public float m_selectedOffset;
    [SerializeField] public GameObject m_showWhenSelected;

    // UI colours
    [Header("UI Colours")]
    [SerializeField] public Color m_normalBackgroundColour;
    [SerializeField] public Color m_normalTextColour;
    [SerializeField] public Color m_highlightedBackgroundColour;
    [SerializeField] public Color m_highlightedTextColour;
    [SerializeField] public Color m_selectedBackgroundColour;
    [SerializeField] public Color m_selectedTextColour;

    public bool _isSelected;
    /// <summary>
    /// Setting this goes through SetIsSelected, so the visuals refresh on every assignment, even
    /// when the value is unchanged.
    /// </summary>
    public bool IsSelected { get => _isSelected; set => SetIsSelected(value); }

    public bool _isHighlighted;
    public bool IsHighlighted { get => _isHighlighted; set { _isHighlighted = value; UpdateVisualState(); } }

    public NewGameUI _newGameUI;
    public string _categoryDisplayName;

    /// <summary>
    /// Must run before RefreshLocalization is useful, because the label text is taken from the
    /// stored display name.
    /// </summary>
    public void Init(NewGameUI newGameUI, string categoryDisplayName)
    {
        _newGameUI = newGameUI;
        _categoryDisplayName = categoryDisplayName;
        RefreshLocalization();
    }

    public void SetIsSelected(bool isSelected)
    {
        _isSelected = isSelected;
        UpdateVisualState();
    }

    /// <summary>
    /// Selected outranks Highlighted. A tab that is both selected and under the mouse uses the
    /// selected colours. For example, selected=false and highlighted=true picks the highlighted
    /// text and background colours. The offset and the selected-only object depend only on the
    /// selected flag.
    /// </summary>
    public void UpdateVisualState()
    {
        var state = IsSelected ? EState.Selected : (IsHighlighted ? EState.Highlighted : EState.Normal);

        // Label
        m_label.color = state == EState.Normal ? m_normalTextColour : (state == EState.Highlighted ? m_highlightedTextColour : m_selectedTextColour);

        // Background image
        m_backgroundImage.color = state == EState.Normal ? m_normalBackgroundColour : (state == EState.Highlighted ? m_highlightedBackgroundColour : m_selectedBackgroundColour);

        // Content
        Vector3 contentPos = new Vector3(m_selectedOffset, 0f, 0f);
        Vector3 targetContentPos = IsSelected ? contentPos : Vector3.zero;
        m_content.anchoredPosition3D = targetContentPos;

        m_showWhenSelected.SetActive(IsSelected);
    }

    public void RefreshLocalization()
    {
        m_label.text = _categoryDisplayName;
    }

    public void OnPlayerMouseEnter()
    {
        AudioManager.TryPlayOneShot(AudioDefines.instance.ui_buttonHover);
        IsHighlighted = true;
    }

    public void OnPlayerMouseExit()
    {
        IsHighlighted = false;
    }

    public void OnPlayerMouseClick()
    {
        AudioManager.TryPlayOneShot(AudioDefines.instance.mainMenu_ClickOption);
        // Goes through NewGameUI rather than setting IsSelected here, so that every other tab is
        // deselected and its panel hidden in the same pass.
        _newGameUI.SelectTab(this); // Also triggers visual state
    }
}

#pragma warning restore CS0618 // Type or member is obsolete
