/*
 * Drives the Nexus machine menu, which holds two tab panels, fast travel and laser games. It
 * forwards open, close, input, refresh and per-frame update calls to whichever panel _activeTab
 * holds, and picks the cast by CurrentTab. Controller focus is one state shared by the name field
 * and the active panel, and SetControllerFocus always unfocuses the old holder before it focuses
 * the new one. Whether the local player can edit the name doubles as the Nexus lock state: it
 * decides whether the name field or a locked label shows, and whether the laser games tab is
 * offered at all. Tab buttons go through the CurrentTab setter, which unfocuses, switches panel
 * and refocuses, in that order.
 */
using System;
using FMODUnity;
using Mirror;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class NexusUI : MachineMenuUI<NexusInstance>
{
    [Header("Nexus UI")]
    [SerializeField]
    private TextMeshProUGUI _windowTitle;

    [SerializeField]
    private GameObject _windowContentNoGame;

    [SerializeField]
    private GameObject _windowContentActiveGame;

    [SerializeField]
    private GameObject _localPlayerInGame;

    [SerializeField]
    private Button _buttonCancelActiveGame;

    [Header("Nexus Name Input")]
    [SerializeField]
    public NameInputField _nameInputField;

    [SerializeField]
    private TextMeshProUGUI _nameLockedLabel;

    [SerializeField]
    private GameObject _nameLockedIndicator;

    [Header("Tabs")]
    [SerializeField]
    public TabSetup _tabFastTravel;

    [SerializeField]
    public TabSetup _tabLaserGames;

    [Header("Button Prompts")]
    [SerializeField]
    private GameObject _editNameControllerButton;

    [SerializeField]
    private GameObject _selectNexusListControllerButton;

    [SerializeField]
    private GameObject _deselectNexusListControllerButton;

    [SerializeField]
    private GameObject _changeNexusTeamControllerButton;

    [SerializeField]
    private GameObject _changeTabControllerButton;

    public enum ETab
    {
        FastTravel,
        LaserGames,
    }

    public enum EControllerFocus
    {
        None,
        NameInputField,
        TabContent,
    }

    /// <summary>
    /// Kept across opens; OnOpen reopens this tab when laser games are available.
    /// </summary>
    private ETab _currentTab;
    /// <summary>
    /// Setting the tab unfocuses the previous target before the new panel is shown, then moves
    /// controller focus to the new tab's content.
    /// </summary>
    public ETab CurrentTab
    {
        get => _currentTab;
        set
        {
            _currentTab = value;
            // Focus is cleared while _activeTab still points at the old panel, so the old panel
            // gets OnControllerUnfocus; clearing it after ShowTab would unfocus the new panel
            // instead.
            SetControllerFocus(EControllerFocus.None);
            RefreshNexusLockState();

            _tabFastTravel.SetSelected(value == ETab.FastTravel);
            _tabLaserGames.SetSelected(value == ETab.LaserGames);

            ShowTab(value, true);
            // Runs after ShowTab so that OnControllerFocus reaches the panel that was just shown.
            SetControllerFocus(EControllerFocus.TabContent);
        }
    }

    /// <summary>
    /// Set only by ShowTab and null until the first ShowTab, which the null-conditional calls
    /// throughout allow for.
    /// </summary>
    private NexusUITab _activeTab; 
    /// <summary>
    /// Who receives controller input: nothing, the name field or the active panel. It changes
    /// through SetControllerFocus, except in OnOpen, which assigns it directly without calling any
    /// focus hooks.
    /// </summary>
    private EControllerFocus _controllerFocus;

    /// <summary>
    /// Read again on every access against the local player, so it follows lock changes; it reads
    /// the current machine, which is why AreLaserGamesAvailable checks IsNexusInstanceValid before
    /// it.
    /// </summary>
    public bool CanEditName => GetNexusInstance().CanEditNexusName(NetworkClient.localPlayer);
    public GameObject SelectNexusListControllerButton => _selectNexusListControllerButton;
    public GameObject DeselectNexusListControllerButton => _deselectNexusListControllerButton;
    public GameObject ChangeNexusTeamControllerButton => _changeNexusTeamControllerButton;
    /// <summary>
    /// True only when the inspected Nexus is valid, its name is editable by the local player, and
    /// it is the same machine as the local player's current Nexus; each failed condition skips the
    /// rest.
    /// </summary>
    public bool AreLaserGamesAvailable
    {
        get
        {
            if (!IsNexusInstanceValid() || !CanEditName)
                return false; // Can only host match when the Nexus can be locked

            if (GetNexusInstance().commonInfo.myMachineId != NetworkLibrary.LocalPlayer.currentNexusInstance.commonInfo.myMachineId) // The menu can only host a match on the local Nexus
                return false;

            return true;
        }
    }
    
    public override MachineTypeEnum GetMachineEnumType()
    {
        return MachineTypeEnum.Nexus;
    }

    public override void Start()
    {
        base.Start();
        // Clicks picked up by the inherited mouse interaction go to OnClickCancelActiveGame.
        _mouseInteraction.mouseLeftClickCallback += OnClickCancelActiveGame;
    }

    public override void Init()
    {
        base.Init();
        
        // A finished edit becomes a networked rename; the tab buttons go through the CurrentTab
        // setter so that clicks get the full unfocus, switch and refocus sequence.
        _nameInputField.OnFinishedEditing += OnFinishedEditingNexusName;
        _tabFastTravel.TabButton.onClick.AddListener(() => CurrentTab = ETab.FastTravel);
        _tabLaserGames.TabButton.onClick.AddListener(() => CurrentTab = ETab.LaserGames);
    }

    public override void Open(in MachineInstanceRef<NexusInstance> newMachine)
    {
        base.Open(newMachine);    
        
        // Set UI data to match the nexus
        _nameInputField.InSetValueWithoutNotify(GetNexusInstance().displayName);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        
        // _activeTab still holds the panel from the previous open here; on the first open it is
        // null, and a cast that does not match also yields null, so no OnShow runs in either case.
        switch (CurrentTab)
        {
            case ETab.FastTravel: (_activeTab as NexusUIFastTravelTab)?.OnShow(); break;
            case ETab.LaserGames: (_activeTab as NexusUILaserGamesTab)?.OnShow(); break;
            default: throw new ArgumentOutOfRangeException();
        }
        
        // captures clicks over all other UI
        ShowBlockerEntireScreen(true);
        
        // Show tabs
        _tabFastTravel.TabButton.gameObject.SetActive(AreLaserGamesAvailable); 
        _tabLaserGames.TabButton.gameObject.SetActive(AreLaserGamesAvailable);
        
        // With laser games available, the remembered CurrentTab opens with no focus, so the
        // edit-name prompt can show. Otherwise the tab bar is hidden, fast travel is forced and
        // focus is set straight to the tab content; CurrentTab itself is not changed.
        if (AreLaserGamesAvailable)
        {
            // Open the tab the user last had open
            ShowTab(CurrentTab, false);
            _controllerFocus = EControllerFocus.None;
        }
        else
        {
            // Force open the fast travel tab
            ShowTab(ETab.FastTravel, false);
            _controllerFocus = EControllerFocus.TabContent;
        }

        // Only one of the two list refreshes runs: the one whose type matches the panel shown
        // above.
        RefreshNexusLockState();
        (_activeTab as NexusUIFastTravelTab)?.RefreshNexusLists();
        (_activeTab as NexusUILaserGamesTab)?.RefreshNexusList();
    }

    public override void OnClose(bool closeCarouselUI = true)
    {
        // Hides the active panel through the same CurrentTab switch as OnOpen, then drops
        // name-field focus and the full-screen blocker that OnOpen turned on.
        base.OnClose(closeCarouselUI);
        
        switch (CurrentTab)
        {
            case ETab.FastTravel: (_activeTab as NexusUIFastTravelTab)?.OnHide(); break;
            case ETab.LaserGames: (_activeTab as NexusUILaserGamesTab)?.OnHide(); break;
            default: throw new ArgumentOutOfRangeException();
        }
        
        _nameInputField.OnUnfocus();

        ShowBlockerEntireScreen(false);
    }

    public override void ProcessInput()
    {
        // The base menu handles input first, then the active panel does.
        base.ProcessInput();
        
        switch (CurrentTab)
        {
            case ETab.FastTravel: (_activeTab as NexusUIFastTravelTab)?.ProcessInput(); break;
            case ETab.LaserGames: (_activeTab as NexusUILaserGamesTab)?.ProcessInput(); break;
            default: throw new ArgumentOutOfRangeException();
        }
    }

    public override void SoftRefresh()
    {
        switch (CurrentTab)
        {
            case ETab.FastTravel: (_activeTab as NexusUIFastTravelTab)?.SoftRefresh(); break;
            case ETab.LaserGames: (_activeTab as NexusUILaserGamesTab)?.SoftRefresh(); break;
            default: throw new ArgumentOutOfRangeException();
        }
    }

    public void Update()
    {
        // Runs every frame but does nothing while the menu is closed.
        if (!IsOpen)
            return;

        // Show/hide name locked indicator
        if (_nameLockedIndicator)
        {
            // SetActive is called only when the state differs, so the indicator follows
            // CanEditName without being reset every frame.
            if (_nameLockedIndicator && _nameLockedIndicator.activeSelf != !CanEditName)
                _nameLockedIndicator.SetActive(!CanEditName);
        }

        switch (CurrentTab)
        {
            case ETab.FastTravel: (_activeTab as NexusUIFastTravelTab)?.UpdateWhileOpen(); break;
            case ETab.LaserGames: (_activeTab as NexusUILaserGamesTab)?.UpdateWhileOpen(); break;
            default: throw new ArgumentOutOfRangeException();
        }
        
        // The cast is null whenever fast travel is the active panel, which takes the else branch
        // and hides both laser-games prompts.
        NexusUILaserGamesTab laserGamesTab = (_activeTab as NexusUILaserGamesTab)!;
        if (laserGamesTab is not null)
        {
            // The team prompt needs tab focus and the local Nexus taking part; the tab-change
            // prompt needs tab focus and laser games being available.
            _changeNexusTeamControllerButton.SetActive(_controllerFocus == EControllerFocus.TabContent
                                                       && laserGamesTab.IsLocalNexusInvolved());
            _changeTabControllerButton.SetActive(AreLaserGamesAvailable
                                                 && _controllerFocus == EControllerFocus.TabContent);
        }
        else
        {
            _changeNexusTeamControllerButton.SetActive(false);
            _changeTabControllerButton.SetActive(false);
        }
        
        // The edit-name prompt shows only while nothing holds controller focus.
        _editNameControllerButton.SetActive(CanEditName && _controllerFocus == EControllerFocus.None);
    }

    /// <summary>
    /// Both unfocus and focus act on whatever _activeTab is at the moment of the call, so a tab
    /// change must clear focus before ShowTab, as the CurrentTab setter does. Passing the current
    /// value again unfocuses and then refocuses the same target.
    /// </summary>
    public void SetControllerFocus(EControllerFocus controllerFocus)
    {
        // De-focus old controller focus
        switch (_controllerFocus)
        {
            case EControllerFocus.None: break;
            case EControllerFocus.NameInputField: _nameInputField.OnUnfocus(); break;
            case EControllerFocus.TabContent: (_activeTab as NexusUITab)?.OnControllerUnfocus(); break;
            default: throw new ArgumentOutOfRangeException();
        }
        
        // Set new controller focus
        switch (controllerFocus)
        {
            case EControllerFocus.None: break;
            case EControllerFocus.NameInputField: _nameInputField.OnFocus(); break;
            case EControllerFocus.TabContent: (_activeTab as NexusUITab)?.OnControllerFocus(); break;
            default: throw new ArgumentOutOfRangeException();
        }
        
        _controllerFocus = controllerFocus;
    }

    public void ShowTab(ETab tab, bool audio)
    {
        // Changes which panel receives the forwarded calls. The audio flag goes to ShowPanel: it
        // is true for tab clicks and false when OnOpen restores a tab. Controller focus and tab
        // button visuals are not touched here.
        switch (tab)
        {
            case ETab.FastTravel:
                _activeTab = _tabFastTravel.Content;
                _tabFastTravel.Content.ShowPanel(audio);
                break;
            
            case ETab.LaserGames:
                _activeTab = _tabLaserGames.Content;
                _tabLaserGames.Content.ShowPanel(audio);
                break;
            
            default: throw new ArgumentOutOfRangeException();
        }
    }

    public void OnFinishedEditingNexusName(string newName)
    {
        // Sent as a network action on the inspected Nexus; this menu does not store the new name
        // itself.
        GetNexusInstance().NetworkAction_SetName(newName);
    }

    public void OnClickCancelActiveGame()
    {
        // The confirmation opens only for a game that is valid and not expired; otherwise the
        // click does nothing.
        MultiplayerGameState activeGame = GetNexusInstance().MyActiveGame;
        
        if (activeGame.IsValid() && !activeGame.HasExpired())
            _gameConfirmationMenu.Open(this, activeGame.ConfirmationType);
    }
    
    public void TryCancellingActiveGame()
    {
        // Works on the global game state instance, not on the Nexus's MyActiveGame that
        // OnClickCancelActiveGame checked.
        MultiplayerGameState activeGame = MultiplayerGameState.instance;
        
        if (activeGame.IsInGame)
        {
            // The early-end request is queued with a 0.5 delay through DelayedCallbackQueue
            // instead of being sent at once; the lambda keeps the instance read above.
            DelayedCallbackQueue.Invoke(() =>
            {
                activeGame.RequestEndGameEarly();
            }, 0.5f);
        }
    }

    /// <summary>
    /// Three cases: an editable Nexus shows the name field and clears the label; a locked Nexus
    /// hides the field and names the team it is assigned to; an invalid machine hides the field and
    /// clears the label.
    /// </summary>
    public void RefreshNexusLockState()
    {
        if (IsNexusInstanceValid())
        {
            GameObject nameInputFieldGameObject = _nameInputField.gameObject;
            if (CanEditName)
            {
                // activeSelf is checked first so SetActive is called only on a real change.
                if (!nameInputFieldGameObject.activeSelf)
                {
                    nameInputFieldGameObject.SetActive(true);
                }

                if (_nameLockedLabel)
                {
                    _nameLockedLabel.text = "";
                    return;
                }
            }
            else
            {
                if (nameInputFieldGameObject.activeSelf)
                {
                    nameInputFieldGameObject.SetActive(false);
                }

                if (_nameLockedLabel)
                {
                    NexusDefinition.TeamVisuals meta = GetNexusInstance().myDef.GetTeamVisuals(GetNexusInstance().team);
                    // ToHtmlStringRGB gives six hex digits without alpha, so a pure red team
                    // colour becomes <color=#FF0000>; the <br> puts the team name on a second
                    // line.
                    _nameLockedLabel.text = "Game Active - Assigned to:" + String.Format("<br><color=#{0}>{1}</color>",
                    UnityEngine.ColorUtility.ToHtmlStringRGB(meta.UIColour), meta.DisplayName);
                    return;
                }
            }
        }
        else
        {
            _nameInputField.gameObject.SetActive(false);
            
            if (_nameLockedLabel)
            {
                _nameLockedLabel.text = "";
                return;
            }
        }
    }

    public bool IsNexusInstanceValid()
    {
        // The current machine reference can become invalid; methods that read the Nexus, such as
        // RefreshNexusLockState and AreLaserGamesAvailable, check this first.
        return _currentMachine.isValid;
    }

    public ref NexusInstance GetNexusInstance()
    {
        // Returned by ref, so callers read and call into the stored instance directly rather than
        // through a returned value.
        return ref _currentMachine.Get();
    }

    [Serializable]
    public struct TabSetup
    {
        public Button TabButton;
        public GameObject TabWhenSelected;
        public NexusUITab Content;

        public bool _isSelected;

        /// <summary>
        /// Changes only the tab button and its animator; ShowTab is what switches the visible
        /// panel.
        /// </summary>
        public void SetSelected(bool isSelected)
        {
            // Unselect active button
            TabButton.interactable = !isSelected;
            
            // For the images setup a nice neat transition instead of enabling the indicator right away
            Animator buttonAnimator = TabButton.GetComponent<Animator>();
            // The animator gets both the bool and the float, and Play then starts the Selected or
            // DeSelected state directly instead of waiting for a transition to reach it.
            buttonAnimator.SetBool("IsSelected", isSelected);
            buttonAnimator.SetFloat("DeSelected", !isSelected ? 1.0f : 0.0f);
            buttonAnimator.Play(isSelected ? "Selected" : "DeSelected");
            
            // Mirrors the last value passed in.
            _isSelected = isSelected;
        }
    }
}
