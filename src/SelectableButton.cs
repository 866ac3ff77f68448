/*
 * Base for buttons that carry a data value of type T. Init stores the value, lets the subclass
 * fill its visuals through InitLogic, hooks up the button click and records each selection
 * element's current colour as its default. A click then plays optional audio and passes Data to
 * the handler given to Init, and SetSelected makes a selected button non-interactable and switches
 * its indicator and colours.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class SelectableButton<T> : MonoBehaviour, IPointerEnterHandler
{
    [SerializeField]
    public Button _button;
    
    [SerializeField]
    private bool _audioMouseOver;
    
    [SerializeField]
    private bool _audioSelection;
    
    [SerializeField]
    private GameObject _selectedIndicator;

    [SerializeField]
    private SelectionSetup[] _selectionElements;

    [Serializable]
    public struct SelectionSetup
    {
        public Graphic Graphic;
        public Color SelectedColour;
        public Color _defaultColour;

        /// <summary>
        /// The default is the colour at Init time, and deselecting always restores it.
        /// </summary>
        public void Init() => _defaultColour = Graphic.color;
        public void SetState(bool isSelected) => Graphic.color = isSelected ? SelectedColour : _defaultColour;
    }

    // Data
    private T _data;
    public T Data
    {
        get => _data;
        set => _data = value;
    }
    
    private Action<T> _onSelectedHandlers;
    public event Action<T> _onSelected
    {
        add => _onSelectedHandlers += value;
        remove => _onSelectedHandlers -= value;
    }
    
    public void Init(T data, Action<T> onSelect = null)
    {
        _data = data;
        InitLogic();

        // Init events
        _button.onClick.AddListener(OnButtonClick);
        
        // The handler replaces any stored one instead of being added to it; with null, the
        // existing handlers are kept.
        if(onSelect is not null)
            _onSelectedHandlers = onSelect;

        // Init selection elements
        for (int i = 0; i < _selectionElements.Length; i++)
            _selectionElements[i].Init();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The hover sound plays only for an interactable button with hover audio enabled, so a
        // selected button stays silent.
        if (_button.interactable && _audioMouseOver)
            AudioManager.TryPlayOneShot(AudioDefines.instance.ui_buttonHover);
    }

    public void SetSelected(bool isSelected)
    {
        // Update state
        _button.interactable = !isSelected;

        if(_selectedIndicator is not null)
            _selectedIndicator.SetActive(isSelected);
        
        // Additional visual for other elements - the Nexus list entries need to have the icon background white
        foreach (SelectionSetup selectionElement in _selectionElements)
            selectionElement.SetState(isSelected);
    }

    public void OnButtonClick()
    {
        if(_audioSelection)
            AudioManager.TryPlayOneShot(AudioDefines.instance.mainMenu_ClickOption);
        
        // Nothing is raised when no handler has been set.
        _onSelectedHandlers?.Invoke(Data);
    }

    public abstract void InitLogic();
}
