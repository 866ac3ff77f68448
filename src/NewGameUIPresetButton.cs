/*
 * Drives one preset card on the new-game entry screen. Init turns a null preset into the custom
 * card, which gets its own fresh custom preset and a fixed icon. Other cards show their preset's
 * capsule image. Mouse hover toggles the highlight, and a click raises OnSelect, which NewGameUI
 * uses to select the preset. Setting either the highlight or the selected flag redraws the
 * indicators.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewGameUIPresetButton : MonoBehaviour
{
    [SerializeField] public MouseInteraction mouseInteraction;
    [SerializeField] public Image backgroundImage;
    [SerializeField] public TextMeshProUGUI nameLabel;
    [SerializeField] public GameObject selectionIndicator;
    [SerializeField] public GameObject highlightIndicator;
    [SerializeField] public UnityEngine.Color nameColorWhenCustom;
    [SerializeField] public Sprite customPresetIcon;

    public bool _isSelected;
    public bool _isHighlighted;
    public bool IsCustom => _isCustom;

    public GameModePreset Preset
    {
        get => _preset;
        set => _preset = value;
    }

    public GameModePreset _preset;
    public bool _isCustom;
    /// <summary>
    /// SelectPreset invokes this without a null check, so at least one OnSelect handler must be
    /// subscribed before a click arrives.
    /// </summary>
    private Action<NewGameUIPresetButton> _onSelect;

    public event Action<NewGameUIPresetButton> OnSelect { add { _onSelect += value; } remove { _onSelect -= value; } }

    public bool IsHighlighted
    {
        get => _isHighlighted;
        set
        {
            _isHighlighted = value;
            UpdateVisuals();
        }
    }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            UpdateVisuals();
        }
    }

    public void Init(GameModePreset preset)
    {
        // The custom card is created with a null preset and keeps its own preset for the custom settings
        _isCustom = preset == null;
        _preset = preset ?? GameModePreset.CreateCustomPreset();

        // If custom mode, use the default card art since the custom preset could have any starting map
        if (IsCustom)
        {
            SetDefaultCustomCapsuleImage();
        }
        else
        {
            SetCapsuleImage(_preset.CapsuleImage);
        }

        RefreshLocalization();
    }

    public void SetDefaultCustomCapsuleImage()
    {
        SetCapsuleImage(customPresetIcon);
    }

    public void SetCapsuleImage(Sprite capsuleImage)
    {
        backgroundImage.sprite = capsuleImage;
    }

    public void SetHighlighted(bool isHighlighted)
	{
        IsHighlighted = isHighlighted;
    }

    public void SetSelected(bool isSelected)
    {
        IsSelected = isSelected;
    }

    /// <summary>
    /// Only raises the event and leaves the selected flag unchanged. Subscribers decide what
    /// selection means.
    /// </summary>
    public void SelectPreset()
    {
        _onSelect(this);
    }

    /// <summary>
    /// Briefly forces the highlight on around the sound, then restores the earlier value.
    /// UpdateVisuals runs twice, and the end state matches the start.
    /// </summary>
    public void PlaySelectionAudio()
	{
		bool wasHighlighted = IsHighlighted;
		IsHighlighted = true;

		AudioManager.TryPlayOneShot(AudioDefines.instance.newGame_presetSelect);

		IsHighlighted = wasHighlighted;
	}

    public void RefreshLocalization()
    {
        // The "(Selected)" suffix depends on the selected flag at the time of this call. The label
        // does not change when the flag changes until this method runs again.
        nameLabel.text = _isSelected ? $"{_preset.DisplayName.ToLocalized()} (Selected)" : _preset.DisplayName.ToLocalized();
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
        SelectPreset();
    }

    public void UpdateVisuals()
    {
        // SetActive is only called when the indicator's activity in the hierarchy differs from the
        // flag, which avoids redundant activation calls.
        if(selectionIndicator.activeInHierarchy != IsSelected)
        {
            selectionIndicator.SetActive(IsSelected);
        }

        if(highlightIndicator.activeInHierarchy != IsHighlighted)
        {
            highlightIndicator.SetActive(IsHighlighted);
        }

        // Only the custom card recolours its label. Other cards keep the label colour they already
        // have.
        if (IsCustom)
        {
            nameLabel.color = nameColorWhenCustom;
        }
    }
}
