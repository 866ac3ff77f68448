/*
 * Sets up a laser game from the local Nexus: the player picks a team and a match type, reviews a
 * list of participating Nexuses, then holds the start button. Holding runs a timer that
 * UpdateWhileOpen turns into a progress bar fill. Reaching 1 sends a game session request through
 * the Nexus, while releasing the button, pausing, hiding the tab or moving the Nexus beyond the
 * tolerance distance cancels it. RefreshNexusList keeps one entry per teleport target, keyed by
 * machine id, plus an ordered copy for controller navigation, and SelectMatch ties the match
 * choice to the status text, the team selection and that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using Mirror;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Action = System.Action;

public class NexusUILaserGamesTab : NexusUITab
{
    [SerializeField]
    private UIControlGroup _mainControlGroup;
    
    [SerializeField]
    private UIControlGroup _playerTeamsControlGroup;
    
    [SerializeField]
    private UIControlGroup _matchesControlGroup;
    
    [SerializeField]
    private UIControlGroup _nexusesControlGroup;
    
    [SerializeField]
    private FastLayoutGroup _controllerButtonPromptsLayoutGroup;

    [Header("Player Team")]
    [SerializeField]
    private NexusUIPlayerTeamButton _teamButtonPrefab;
    
    [SerializeField]
    private Transform _teamButtonsParent;
    
    [Header("Game Modes - Match Types")]
    [SerializeField]
    private NexusUIMatchTypeButton _matchButtonPrefab;

    [SerializeField]
    private Transform _matchButtonsParent;
    
    [SerializeField]
    private TextMeshProUGUI _selectedMatchDescription;

    [Header("Nexus List")]
    [SerializeField]
    private NexusUINexusListEntry _nexusEntryPrefab;

    [SerializeField]
    private Transform _nexusEntriesParent;
    
    [SerializeField]
    private ScrollRect _nexusEntriesScrollRect;
    
    [SerializeField]
    private TextMeshProUGUI _totalUsedNexusesLabel;
    
    [Header("Starting Match")]
    [SerializeField]
    private MouseInteraction _startGameButton;
    
    [SerializeField]
    private Image _startMatchProgressBar;

    [Header("Error Messages")]
    [SerializeField]
    private GameObject _startMatchValid;
    
    [SerializeField]
    private GameObject _startMatchInvalid;
    
    [SerializeField]
    private TextMeshProUGUI _startMatchErrorMessage;

    private NexusUI _nexusUI;

    /// <summary>
    /// True from the button press until release, cancellation or the request being sent.
    /// </summary>
    private bool _isStartingMatch;
    private float _startMatchTimeStart;

    private List<NexusUIPlayerTeamButton> _playerTeamButtons = new List<NexusUIPlayerTeamButton>();
    private List<NexusUIMatchTypeButton> _matchButtons = new List<NexusUIMatchTypeButton>();
    /// <summary>
    /// Null until a match is chosen; the start button stays disabled while it is null.
    /// </summary>
    private MultiplayerGameData _selectedMatch;

    private NexusUINexusListEntry _selectedNexusEntry;
    /// <summary>
    /// Machine instance id to its list entry; RefreshNexusList resets the entries it drops from
    /// here but does not destroy them.
    /// </summary>
    private Dictionary<uint, NexusUINexusListEntry> _nexusInstanceIdsToUIEntries = new Dictionary<uint, NexusUINexusListEntry>();

    // Entries UI
    private List<NexusUINexusListEntry> _orderedUIElements = new List<NexusUINexusListEntry>();
    private List<uint> _existingUIElementsForInstanceIds = new List<uint>();
    private List<MachineInstanceRef<NexusInstance>> _validNexuses = new List<MachineInstanceRef<NexusInstance>>();
    private HashSet<uint> _validNexusIds = new HashSet<uint>();
    
    // Controller Support
    private int _selectedNexusEntryRowIndex;
    /// <summary>
    /// Set by SetNexusListInteractionState together with vertical scrolling; while true, the tab
    /// claims the back button.
    /// </summary>
    private bool _isControllingNexusList;

    /// <summary>
    /// Where the Nexus stood when the start timer began; the start timer cancels if it drifts past the
    /// tolerance.
    /// </summary>
    private Vector3 _myNexusPosition;

    /// <summary>
    /// Called on start button press; the position recorded here is the reference for the drift
    /// check in UpdateWhileOpen.
    /// </summary>
    public void StartMatchStartTimer()
    {
        _isStartingMatch = true;
        _startMatchTimeStart = Time.time;
        _myNexusPosition = _nexusUI.GetNexusInstance().Position;
    }
    
    /// <summary>
    /// Called on button release, on pause, when the tab is hidden, on drift and after sending; it
    /// only clears the flag and the time.
    /// </summary>
    public void StopMatchStartTimer()
    {
        _isStartingMatch = false;
        _startMatchTimeStart = 0f;
    }

    public void StartMatchNow()
    {
        // Uses the selected match, the selected entry's Nexus and the team picked on that entry;
        // stopping the timer right after keeps the request from being sent again on the next
        // frame.
        _nexusUI.GetNexusInstance().SvCreateGameSessionRequest(_selectedMatch, _selectedNexusEntry.NexusInstance, _selectedNexusEntry._selectedTeam, () =>
        {
        });
        StopMatchStartTimer();
    }

    public override void Init(NexusUI nexusUI)
    {
        _nexusUI = nexusUI;
        // Assignment replaces any earlier callbacks, so the start button drives only this timer
        // pair.
        _startGameButton.mouseDownCallback = StartMatchStartTimer;
        _startGameButton.mouseUpCallback = StopMatchStartTimer;
    }
    
    public override void OnHide()
    {
        // Always stop match start when closing menu
        StopMatchStartTimer();
    }
    
    public override void OnShow()
    {
        // Reset selection
        _selectedMatch = null;
        _selectedNexusEntry = null;

        // The drift reference is reset on each show, and StartMatchStartTimer sets it again on
        // every press.
        _myNexusPosition = _nexusUI.GetNexusInstance().Position;
        
        // Show
        SetNexusListInteractionState(true, false);
        RefreshControllerButtonPromptsVisibility(true);
        RefreshStartMatchStatusMessage();
        
        // Clear - will be overwritten by refresh methods
        foreach (MachineInstanceRef<NexusInstance> nexusInstance in _validNexuses)
        {
            // An entry from the last list is destroyed and dropped from the dictionary only when
            // its Nexus has a team, an entry exists for it, and no team button uses that team.
            if (nexusInstance.Get().team == EMultiplayerTeam.None)
                continue;
            
            if (!_nexusInstanceIdsToUIEntries.ContainsKey(nexusInstance.instanceId))
                continue;
            
            if (_playerTeamButtons.Any(_ => _.Data == nexusInstance.Get().team))
                continue;
            
            if (_nexusInstanceIdsToUIEntries.TryGetValue(nexusInstance.instanceId, out NexusUINexusListEntry uiEntryPrefab))
            {
                _nexusInstanceIdsToUIEntries.Remove(nexusInstance.instanceId);
                Destroy(uiEntryPrefab.gameObject);
            }
        }
        
        // Create the player team buttons once
        if (_playerTeamButtons.Count == 0)
        {
            // Three team buttons are made once, in the order Team_2, Team_1, Team_3, so Last()
            // selects Team_3 below.
            CreatePlayerTeamButton(EMultiplayerTeam.Team_2);
            CreatePlayerTeamButton(EMultiplayerTeam.Team_1);
            CreatePlayerTeamButton(EMultiplayerTeam.Team_3);
        }

        if (_matchButtons.Count == 0)
        {
            // Only match data flagged ShowInNexusMenu gets a button, in the order that GameData
            // lists them.
            foreach (MultiplayerGameData match in GameData.instance.multiplayerGames.AllContainedSOs.Where(_ => _.ShowInNexusMenu))
                CreateMatchButton(match);
        }

        SelectPlayerTeam(_playerTeamButtons.Last().Data);
        // The first match button is selected; if there are none, SelectMatch receives null and
        // returns at once.
        SelectMatch(_matchButtons.FirstOrDefault()?.Data);
    }

    public override bool DoesConsumeBackButton()
    {
        // While the list is interactive, the back button is claimed here instead of reaching the
        // base handling.
        if (_isControllingNexusList)
            return true;

        return base.DoesConsumeBackButton();
    }

    public override void ProcessInput()
    {
        // Escape while starting a match
        if (ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.PauseMenu) && _isStartingMatch)
        {
            // Pause cancels only a running start, and the return skips row selection and
            // navigation for that frame.
            StopMatchStartTimer();
            return;
        }
        
        // Controller Click
        if (ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.Select))
        {
            // The row index is kept in range by RefreshNexusList and reset to 0 by
            // OnControllerFocus.
            if (_orderedUIElements.Count > 0)
                SelectNexusEntryWithAudio(_orderedUIElements[_selectedNexusEntryRowIndex]);
        }

        if (_orderedUIElements.Count == 0)
            return;
        
        // Navigation
        bool isScrollUp = ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.ScrollNexusUIUp);
        // A raw axis past 0.5 moves one row per frame while held; up lowers the index toward row
        // 0, the top entry.
        if (isScrollUp || (ReInput.players.GetPlayer(0).GetAxisRaw(RewiredConsts.Action.ScrollNexusUIVertical) > 0.5f))
        {
            _selectedNexusEntryRowIndex = Mathf.Max(0, _selectedNexusEntryRowIndex - 1);
            SelectNexusEntryWithAudio(_orderedUIElements[_selectedNexusEntryRowIndex]);
        }
        bool isScrollDown = ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.ScrollNexusUIDown);
        if (isScrollDown || (ReInput.players.GetPlayer(0).GetAxisRaw(RewiredConsts.Action.ScrollNexusUIVertical) < -0.5f))
        {
            // Clamped to the last row, so holding down stops at the bottom.
            _selectedNexusEntryRowIndex = Mathf.Min(_orderedUIElements.Count - 1, _selectedNexusEntryRowIndex + 1);
            SelectNexusEntryWithAudio(_orderedUIElements[_selectedNexusEntryRowIndex]);
        }
    }

    public override void SoftRefresh() {}

    public override void OnControllerFocus()
    {
        // Focus starts on the top row, and the controller prompts are laid out again before that
        // row is selected.
        _selectedNexusEntryRowIndex = 0;
        RefreshControllerButtonPromptsVisibility();

        if (_orderedUIElements.Count > 0)
            SelectNexusEntryWithAudio(_orderedUIElements[_selectedNexusEntryRowIndex]);
    }

    public override void OnControllerUnfocus() {}

    public override void UpdateWhileOpen()
    {
        // The valid and invalid messages swap with the timer state, not with the status text.
        _startMatchValid.SetActive(_isStartingMatch);
        _startMatchInvalid.SetActive(!_isStartingMatch);

        _startMatchProgressBar.enabled = _isStartingMatch;
        
        if (_isStartingMatch)
        {
            // The fill grows with hold time: with a charge time of 3 and 1.5 seconds held it is
            // 0.5. It is not clamped, which is why the check below uses >= 1.
            _startMatchProgressBar.fillAmount = (Time.time - _startMatchTimeStart) / CONFIG.NexusMultiplayerChargeTime;
            
            // Detect if the Nexus moves away too far from when the match start was requested
            if ((_nexusUI.GetNexusInstance().Position - _myNexusPosition).Flatten().sqrMagnitude > CONFIG.NexusMultiplayerToleranceDistance * CONFIG.NexusMultiplayerToleranceDistance)
            {
                // Comparing squared lengths avoids a square root: a tolerance of 2 compares the
                // flattened offset's squared length against 4. Returning here skips the start
                // check for this frame.
                StopMatchStartTimer();
                return;
            }

            // A full bar sends the request at once, and StartMatchNow then stops the timer.
            if (_startMatchProgressBar.fillAmount >= 1f)
                StartMatchNow();
        }

        // The button needs both the local Nexus taking part and a chosen match.
        bool enableButton = IsLocalNexusInvolved() && _selectedMatch is not null;
        _startGameButton.SetEnabled(enableButton);
    }

    public bool IsLocalNexusInvolved()
    {
        // Reports whether the inspected Nexus is visible for laser games; NexusUI also uses this
        // for the team prompt.
        return _nexusUI.GetNexusInstance().IsVisibleForLaserGames();
    }

    public void CreatePlayerTeamButton(EMultiplayerTeam team)
    {
        // Each button calls SelectPlayerTeam with its team when clicked.
        NexusUIPlayerTeamButton newButton = Instantiate(_teamButtonPrefab, _teamButtonsParent);
        newButton.Init(team, SelectPlayerTeam);
        _playerTeamButtons.Add(newButton);
    }
    
    public void CreateMatchButton(MultiplayerGameData match)
    {
        // Each button calls SelectMatch with its match data when clicked.
        NexusUIMatchTypeButton newButton = Instantiate(_matchButtonPrefab, _matchButtonsParent);
        newButton.Init(match, SelectMatch);
        _matchButtons.Add(newButton);
    }
    
    public void SelectPlayerTeam(EMultiplayerTeam team)
    {
        // Marks only the clicked team's button, then ShowSelectedPlayerTeam applies the selection
        // again.
        foreach (NexusUIPlayerTeamButton playerTeamButton in _playerTeamButtons)
            playerTeamButton.SetSelected(playerTeamButton.Data == team);

        ShowSelectedPlayerTeam();
    }

    public void ShowSelectedPlayerTeam()
    {
        // Fit is first checked against all team button values at once; the loop below tries teams
        // one by one only when the match rejects that whole set.
        SetNexusListInteractionState(IsLocalNexusInvolved(), true);

        if (_selectedMatch is not null && !_selectedMatch.DoesTeamFit(_playerTeamButtons.Select(_ => _.Data).ToArray()))
        {
            // Enum values are walked in reverse. A value with no team button ends the method
            // early, a team that does not fit plays the back sound, and the first team that fits
            // is selected.
            foreach (EMultiplayerTeam team in ((EMultiplayerTeam[])Enum.GetValues(typeof(EMultiplayerTeam))).Reverse())
            {
                NexusUIPlayerTeamButton playerTeamButton = _playerTeamButtons.FirstOrDefault(_ => _.Data == team);
                if (playerTeamButton is null)
                    return;

                // Not valid
                if (!_selectedMatch.DoesTeamFit(team))
                {
                    playerTeamButton._button.PlayMouseClickBackUI();
                    continue;
                }
                
                // Valid
                playerTeamButton.SetSelected(true);
                break;
            }
        }
        
        // Afterwards, the button whose team equals the inspected Nexus's own team is the only one
        // left selected.
        foreach (NexusUIPlayerTeamButton playerTeamButton in _playerTeamButtons)
        {
            playerTeamButton.SetSelected(playerTeamButton.Data == _nexusUI.GetNexusInstance().team);
        }
    }

    public void SelectMatch(MultiplayerGameData match)
    {
        // Null is ignored, so the previous match stays selected.
        if (match is null)
            return;
        
        _selectedMatch = match;
        
        // Refresh button states
        ShowSelectedMatch();
        // The description text is cleared on every match change.
        _selectedMatchDescription.text = "";

        // The list refresh comes last so that each entry's team indicator uses the UsesTeams of
        // the newly selected match.
        RefreshStartMatchStatusMessage();
        ShowSelectedPlayerTeam();
        RefreshNexusList();
    }

    public void ShowSelectedMatch()
    {
        // A match button is marked selected when its data is the selected match, which also makes
        // it non-interactable.
        SetNexusListInteractionState(IsLocalNexusInvolved(), true);

        // Reset UI states
        foreach (NexusUIMatchTypeButton matchButton in _matchButtons)
            matchButton.SetSelected(matchButton.Data == _selectedMatch);
    }

    public void RefreshControllerButtonPromptsVisibility(bool forceLayoutGroupUpdate = false)
    {
        // Items are gathered before layout; the force flag is passed only from OnShow.
        _controllerButtonPromptsLayoutGroup.UpdateItems();
        _controllerButtonPromptsLayoutGroup.RefreshLayout(forceLayoutGroupUpdate);
    }

    public void RefreshStartMatchStatusMessage()
    {
        if (_selectedMatch == null)
        {
            _startMatchErrorMessage.text = "";
            return;
        }

        (bool isValid, string statusMessage) = NexusMultiplayerLogic.GetStartMatchStatus(_nexusInstanceIdsToUIEntries.Values.Where(_ => _._selectedTeam != EMultiplayerTeam.None).Select(_ => (_.NexusInstance, _._selectedTeam)), _selectedMatch);
        // Only entries with a team other than None are passed, as Nexus and team pairs; the text
        // comes from NexusMultiplayerLogic and replaces the label.
        _startMatchErrorMessage.text = statusMessage;
    }

    public void SetNexusListInteractionState(bool isInteracting, bool playAudio)
    {
        // One flag sets both scrolling and the back-button claim.
        _nexusEntriesScrollRect.vertical = isInteracting;
        
        _isControllingNexusList = isInteracting;
    }

    public void RefreshNexusList()
    {
        // Creates the dictionary again if it has been set to null.
        if (_nexusInstanceIdsToUIEntries is null)
            _nexusInstanceIdsToUIEntries = new Dictionary<uint, NexusUINexusListEntry>();

        // Deselects the entry if it is the selected one, clears it and drops it from the
        // navigation list, then returns it for further resets.
        NexusUINexusListEntry ClearEntry(NexusUINexusListEntry uiEntry, bool deselectIfNeeded = true)
        {
            if(deselectIfNeeded && uiEntry == _selectedNexusEntry)
                SelectNexusEntry(null, false);
            
            uiEntry.Clear();

            if (_orderedUIElements.Contains(uiEntry))
                _orderedUIElements.Remove(uiEntry);
            
            return uiEntry;
        }
        
        // Get all valid Nexuses
        _validNexuses = _nexusUI.GetNexusInstance().GetTeleportTargets();
        
        // Hashed set that stores the MachineId of all valid Nexuses (faster to query)
        _validNexusIds = _validNexuses.Select(_ => _.instanceId).ToHashSet();
        
        // Remove all entries that don't have the right data
        List<uint> nexusInstanceIdsToRemove = new List<uint>();
        // Ids to drop are collected first and removed in a second loop, since removing from the
        // dictionary during this foreach would throw.
        foreach ((uint Key, NexusUINexusListEntry Value) in _nexusInstanceIdsToUIEntries)
        {
            if (!_validNexusIds.Contains(Key))
                nexusInstanceIdsToRemove.Add(Key);
        }
        
        // Actually remove entries
        foreach (uint nexusIdToRemove in nexusInstanceIdsToRemove)
        {
            NexusUINexusListEntry uiEntry = ClearEntry(_nexusInstanceIdsToUIEntries[nexusIdToRemove]);
            _nexusInstanceIdsToUIEntries.Remove(nexusIdToRemove);
            // Removed entries are reset to no team, made unusable and given a centred name, but
            // they are not destroyed, so their objects stay under the list parent.
            uiEntry._selectedTeam = EMultiplayerTeam.None;
            uiEntry.ConfirmTeam();
            uiEntry.SetUsable(false);
            uiEntry.DisplayNameCentered();
        }

        // Count of valid targets over the configured maximum; for example, 3 targets with a
        // maximum of 4 shows 3/4.
        _totalUsedNexusesLabel.text = $"{_validNexuses.Count.ToString()}/{CONFIG.MaxNexusPlayerTeams.ToString()}";
        
        // Create UI Elements for all of these new entries if they don't exist
        foreach (MachineInstanceRef<NexusInstance> nexusInstance in _validNexuses)
        {
            NexusUINexusListEntry uiEntry;
            // A missing entry is instantiated; every entry, new or old, is then initialised again
            // and deselected on each refresh.
            if (!_nexusInstanceIdsToUIEntries.ContainsKey(nexusInstance.instanceId))
            {
                uiEntry = Instantiate(_nexusEntryPrefab, _nexusEntriesParent);
                _nexusInstanceIdsToUIEntries.Add(nexusInstance.instanceId, uiEntry);
            }
            
            uiEntry = _nexusInstanceIdsToUIEntries[nexusInstance.instanceId];
            uiEntry.Init(nexusInstance, this, this._nexusUI);
            uiEntry.ConfirmTeam();
            uiEntry.SetSelected(false);
            // The team indicator shows only when a match is selected and that match uses teams.
            uiEntry.SetMatchUsedTeamIndicatorVisibility(_selectedMatch is not null && _selectedMatch.UsesTeams);
        }
        
        // Ensure order
        _validNexuses.Sort(NexusUILaserGamesSorter);

        foreach (MachineInstanceRef<NexusInstance> nexusInstance in _validNexuses)
        {
            // The index is kept within the current rows, up to Count - 1 at most; it is reset only
            // when the list gets controller focus.
            _selectedNexusEntryRowIndex = Mathf.Min(_selectedNexusEntryRowIndex, _validNexuses.Count - 1);
            
            if (!_nexusInstanceIdsToUIEntries.TryGetValue(nexusInstance.instanceId, out NexusUINexusListEntry entry))
                continue;
            
            // Moving each sorted entry to the last sibling and to the end of _orderedUIElements
            // keeps both the hierarchy and the navigation order matching the sort.
            entry.transform.SetAsLastSibling();
            
            if(_orderedUIElements.Contains(entry))
                _orderedUIElements.Remove(entry);
            _orderedUIElements.Add(entry);
        }
    }
    
    public void SelectNexusEntryWithAudio(NexusUINexusListEntry entry)
    {
        SelectNexusEntry(entry, true);
    }

    public void SelectNexusEntry(NexusUINexusListEntry nexusEntry, bool withAudio)
    {
        // Any previous entry is unselected first, so at most one entry shows as selected; null
        // clears the selection.
        if(_selectedNexusEntry is not null)
            UnselectNexusEntry(_selectedNexusEntry);

        // Update visual setup
        _selectedNexusEntry = nexusEntry;
        
        // The click sound plays only when asked for and when an entry is given.
        if(withAudio && _selectedNexusEntry is not null)
            _selectedNexusEntry._button.PlayMouseClickUI();
        
        _selectedNexusEntry?.SetSelected(true);
    }
    
    public void UnselectNexusEntry(NexusUINexusListEntry entry)
    {
        entry.SetSelected(false);
    }

    /// <summary>
    /// Same ordering as the fast travel list, using its team priorities: team priority first, then
    /// ordinal name.
    /// </summary>
    public int NexusUILaserGamesSorter(MachineInstanceRef<NexusInstance> nexusA, MachineInstanceRef<NexusInstance> nexusB)
    {
        // Sort by team
        int teamA = NexusUIFastTravelTab.GetTeamSortPriority(nexusA.Get().team);
        int teamB = NexusUIFastTravelTab.GetTeamSortPriority(nexusB.Get().team);
        if (teamA != teamB)
            return teamA - teamB;
        
        // Sort by name
        return String.CompareOrdinal(nexusA.Get().displayName, nexusB.Get().displayName);
    }
}
