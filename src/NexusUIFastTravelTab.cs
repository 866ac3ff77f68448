/*
 * Lists the Nexuses that the inspected Nexus can teleport to, keeps one pooled entry per target
 * machine id, and runs a timed teleport. RefreshNexusLists rebuilds the entries from
 * GetTeleportTargets, destroys stale ones and orders them by team then name, and
 * _orderedUIElements mirrors that order for controller row navigation. TryToStartTeleport checks
 * the target with CanTeleportFromNexus, then records the target id and the start time that
 * NormalisedTeleportTimer measures from; TeleportNow sends the request for that recorded id.
 * Showing the tab resets the timer and the selection, and pause or StopTeleportTimer cancel a
 * running teleport.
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

public class NexusUIFastTravelTab : NexusUITab
{
    [SerializeField]
    private GameObject _teleportEntryPrefab;

    [SerializeField]
    private RectTransform _teleportListParent;
    
    [SerializeField]
    private ScrollRect _teleportListScrollRect;

    [SerializeField]
    private GameObject _teleportSelectNexusHint;
    
    [SerializeField]
    private GameObject _teleportEnabledMessage;
    
    [SerializeField]
    private GameObject _teleportErrorNoCharge;
    
    [SerializeField]
    private TextMeshProUGUI _teleportChargeRequired;
    
    [SerializeField]
    private TextMeshProUGUI _teleportChargeAvailable;

    [Tooltip("Which element to shake when the player tries to teleport without enough charge")]
    [SerializeField]
    private RectTransform _chargeErrorToShake;
    
    [SerializeField]
    private Color _teleportHasCharge;
    
    [SerializeField]
    private Color _teleportNoCharge;
    
    private NexusUI _nexusUI;
    
    /// <summary>
    /// Time.time when the teleport began; set back to 0 whenever a teleport is cancelled or the tab
    /// is shown or hidden.
    /// </summary>
    private float _teleportStartTime;

    private NexusUITeleportTarget _selectedTeleportTarget;
    private uint _teleportTargetId; // The selected teleport target when the teleport started
    /// <summary>
    /// Progress from 0 upward, not clamped: with a charge time of 2 and a start 1 second ago it is
    /// 0.5. While the start time is 0 it equals Time.time divided by the charge time.
    /// </summary>
    public float NormalisedTeleportTimer => (Time.time - _teleportStartTime) / CONFIG.NexusTeleportChargeTime;
    public uint SelectedTeleportId => _teleportTargetId;

    /// <summary>
    /// Gates pause-to-cancel in ProcessInput and the back-button claim.
    /// </summary>
    private bool _isTeleporting = false;

    // Entries UI
    private Dictionary<uint, NexusUITeleportTarget> _teleportTargets = new Dictionary<uint, NexusUITeleportTarget>();
    /// <summary>
    /// The same entries in display order, top first; row indices index into this list.
    /// </summary>
    private List<NexusUITeleportTarget> _orderedUIElements = new List<NexusUITeleportTarget>();
    /// <summary>
    /// Scratch list of the ids seen during one RefreshNexusLists pass.
    /// </summary>
    private List<uint> _existingUIElementsForInstanceIds = new List<uint>();
    private List<MachineInstanceRef<NexusInstance>> _validNexuses = new List<MachineInstanceRef<NexusInstance>>();
    private HashSet<uint> _validNexusIds = new HashSet<uint>();
    
    // Controller Support
    private int _selectedTeleportRowIndex;

    // Mouse Support
    private Vector2 _mousePressPosition;
    private float? _mousePressTime;
    
    public enum ETeleportResult
    {
        CanTeleport,
        Error_InvalidNexus,
        Error_NotEnoughCharge,
        Error_InspectedNexus,
    }

    /// <summary>
    /// Stores the owning menu; every later call reads the inspected Nexus through it.
    /// </summary>
    public override void Init(NexusUI nexusUI)
    {
        _nexusUI = nexusUI;
    }
    
    /// <summary>
    /// Only the start time is reset here; _isTeleporting stays as it is until OnShow or
    /// StopTeleportTimer clears it.
    /// </summary>
    public override void OnHide()
    {
        // Always stop teleport when closing menu
        _teleportStartTime = 0;
    }
    
    public override void OnShow()
    {
        // The lists are rebuilt before the selection is cleared, so the hint reappears with no
        // entry selected.
        SoftRefresh();
        _teleportStartTime = 0;
        _isTeleporting = false;
        SelectTeleportTarget(null, false);
    }

    public override void SoftRefresh()
    {
        RefreshNexusLists();
    }

    public override void ProcessInput()
    {
        // Escape while teleporting
        if (ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.PauseMenu) && _isTeleporting)
        {
            // Pause cancels only while a teleport runs, and the return keeps that press from also
            // selecting or moving a row this frame.
            StopTeleportTimer();
            return;
        }
        
        // Keep the row index inside the list after entries were removed by a refresh
        _selectedTeleportRowIndex = Mathf.Clamp(_selectedTeleportRowIndex, 0, Mathf.Max(0, _orderedUIElements.Count - 1));
        
        // Controller Click
        if (ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.Select)
            && _orderedUIElements.Count > 0)
        {
            // With the clamp above, an index of 5 becomes 2 when there are 3 entries and becomes 0
            // when there are none, so the index is in range whenever Count is above 0.
            SelectTeleportTargetWithAudio(_orderedUIElements[_selectedTeleportRowIndex]);
        }

        // Both navigation checks below need a non-empty list.
        if (_orderedUIElements.Count == 0)
            return;
        
        // Navigation
        bool isScrollUp = ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.ScrollNexusUIUp);
        // The stick path reads the raw axis every frame, so holding it past 0.5 moves one row per
        // frame; up lowers the index toward the top row 0.
        if (isScrollUp || (ReInput.players.GetPlayer(0).GetAxisRaw(RewiredConsts.Action.ScrollNexusUIVertical) > 0.5f))
        {
            _selectedTeleportRowIndex = Mathf.Max(0, _selectedTeleportRowIndex - 1);
            SelectTeleportTargetWithAudio(_orderedUIElements[_selectedTeleportRowIndex]);
        }
        bool isScrollDown = ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.ScrollNexusUIDown);
        // Up and down are checked separately, so both can fire in the same frame; Min stops the
        // index at the last row, Count - 1.
        if (isScrollDown || (ReInput.players.GetPlayer(0).GetAxisRaw(RewiredConsts.Action.ScrollNexusUIVertical) < -0.5f))
        {
            _selectedTeleportRowIndex = Mathf.Min(_orderedUIElements.Count - 1, _selectedTeleportRowIndex + 1);
            SelectTeleportTargetWithAudio(_orderedUIElements[_selectedTeleportRowIndex]);
        }
    }
    
    public override void OnControllerFocus()
    {
        // Focus always starts on the top row and selects it with audio when the list has entries.
        _selectedTeleportRowIndex = 0;
        
        if (_orderedUIElements.Count > 0)
            SelectTeleportTargetWithAudio(_orderedUIElements[_selectedTeleportRowIndex]);
    }

    public override void OnControllerUnfocus() {}

    public override void UpdateWhileOpen()
    {
        // Turns on each frame from whether this Nexus has the charge to teleport.
        bool hasCharge = _nexusUI.GetNexusInstance().CanTeleportFromHere();
        // Only the charge message pair follows this check; whether each target can be reached is
        // decided in CanTeleportFromNexus.
        _teleportEnabledMessage.SetActive(hasCharge);
        _teleportErrorNoCharge.SetActive(!hasCharge);
    }

    public override bool DoesConsumeBackButton()
    {
        // A running teleport claims the back button, so it is not passed on to the base handling.
        if (_isTeleporting)
            return true;

        return base.DoesConsumeBackButton();
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure wins: an id not in the current entries,
    /// then the inspected Nexus itself, then a target whose TargetCanTeleportToMe is false. Only
    /// ids listed by the last RefreshNexusLists can pass.
    /// </summary>
    public bool CanTeleportFromNexus(uint nexusInstanceId, out ETeleportResult result)
    {
        if (!_teleportTargets.ContainsKey(nexusInstanceId))
        {
            result = ETeleportResult.Error_InvalidNexus;
            return false;
        }
        
        // Error, inspected Nexus
        if (nexusInstanceId == _nexusUI.GetNexusInstance().commonInfo.myMachineId)
        {
            result = ETeleportResult.Error_InspectedNexus;
            return false;
        }
        
        if (!_teleportTargets[nexusInstanceId].TargetCanTeleportToMe)
        {
            result = ETeleportResult.Error_NotEnoughCharge;
            return false;
        }

        result = ETeleportResult.CanTeleport;
        return true;
    }

    public void SelectTeleportTargetWithAudio(NexusUITeleportTarget nexusUITeleportTarget)
    {
        SelectTeleportTarget(nexusUITeleportTarget, true);
    }

    public void SelectTeleportTarget(NexusUITeleportTarget nexusUITeleportTarget, bool withAudio)
    {
        // The previous entry is unselected first, so at most one entry shows as selected.
        if(_selectedTeleportTarget is not null)
            UnselectTeleportTarget(_selectedTeleportTarget);

        // Update visual setup
        _selectedTeleportTarget = nexusUITeleportTarget;
        // The select-a-Nexus hint is visible exactly when nothing is selected; passing null clears
        // the selection.
        _teleportSelectNexusHint.SetActive(nexusUITeleportTarget is null);
        
        // The click sound needs both the flag and a non-null target.
        if(withAudio && _selectedTeleportTarget is not null)
            _selectedTeleportTarget._button.PlayMouseClickUI();

        _selectedTeleportTarget?.SetSelected(true);
    }
    
    public void UnselectTeleportTarget(NexusUITeleportTarget nexusUITeleportTarget)
    {
        nexusUITeleportTarget?.SetSelected(false);
    }

    public void TryToStartTeleport(uint teleportTargetId)
    {
        // Every failure result returns without starting a teleport; none of the cases does
        // anything of its own.
        if (!CanTeleportFromNexus(teleportTargetId, out ETeleportResult result))
        {
            switch (result)
            {
                case ETeleportResult.CanTeleport:
                    break;
                
                case ETeleportResult.Error_InvalidNexus:
                    break;
                
                case ETeleportResult.Error_NotEnoughCharge:
                    break;
                
                case ETeleportResult.Error_InspectedNexus:
                    break;
                
                default: throw new ArgumentOutOfRangeException();
            }
            return;
        }
        
        // The id is stored apart from the selected entry, so changing the selection afterwards
        // does not change the teleport target.
        _teleportTargetId = teleportTargetId;
        
        _teleportStartTime = Time.time;
        _isTeleporting = true;
    }

    public void StopTeleportTimer()
    {
        // Cancel the teleport effects
        _teleportStartTime = 0;
        _isTeleporting = false;
    }

    public void TeleportNow()
    {
        // The id recorded by TryToStartTeleport is looked up again; if a refresh has removed that
        // entry, no request is sent.
        if (!_teleportTargets.TryGetValue(_teleportTargetId, out NexusUITeleportTarget uiTeleportTarget))
            return;

        // The request names the target by its machine instance id.
        NetworkLibrary.LocalPlayer.SendTeleportRequest(new NetworkedPlayer.TeleportRequestData()
        {
            TeleportType = NetworkedPlayer.TeleportRequestData.ETeleportType.Machine,
            MachineNetId = uiTeleportTarget._nexus.instanceId
        });
    }
    
    public void RefreshNexusLists()
    {
        // Rebuilt on each pass; only the ids added below survive the removal step.
        _existingUIElementsForInstanceIds.Clear();

        // Get all valid Nexuses that we can teleport to
        _validNexuses = _nexusUI.GetNexusInstance().GetTeleportTargets();
        
        // Hashed set that stores the MachineId of all valid Nexuses (faster to query)
        _validNexusIds = _validNexuses.Select(_ => _.instanceId).ToHashSet();
        
        // Draw a UI entry per valid Nexus
        foreach (MachineInstanceRef<NexusInstance> nexusInstance in _validNexuses)
        {
            // Id 0 is rejected with an error log, and so is the inspected Nexus itself. Neither is
            // added to the seen list, so any existing entry for them is removed below.
            if (nexusInstance.instanceId == 0)
            {
                Debug.LogError($"Invalid TargetCanTeleportToMe with MachineId == MachineId.Invalid. ({nexusInstance.Get().displayName})");
                continue;
            }
            
            // This should never trigger
            if (nexusInstance.instanceId == _nexusUI.GetNexusInstance().commonInfo.myMachineId)
            {
                Debug.LogError("Nexus with instance id "+ nexusInstance.instanceId +" tried to teleport to itself");
                continue;
            }
            
            // Create an element if there is none yet for the given NexusInstance
            if (!_teleportTargets.TryGetValue(nexusInstance.instanceId, out NexusUITeleportTarget uiNexusTeleportRecord))
            {
                // A new entry is created under the list parent and initialised with this tab as
                // its owner; an existing entry is reused as it is.
                uiNexusTeleportRecord = Instantiate(_teleportEntryPrefab, _teleportListParent).GetComponent<NexusUITeleportTarget>();
                uiNexusTeleportRecord.Init(nexusInstance, this);
                _teleportTargets.Add(nexusInstance.instanceId, uiNexusTeleportRecord);
            }
            
            // Element exists
            _existingUIElementsForInstanceIds.Add(nexusInstance.instanceId);
        }

        // Now remove all UI elements whose Nexus no longer meet the teleportation requirements
        foreach (KeyValuePair<uint, NexusUITeleportTarget> keyValuePair in _teleportTargets
                     .Where(x => !_existingUIElementsForInstanceIds.Contains(x.Key)).ToList())
        {
            // The stale pairs were copied with ToList first, because removing from the dictionary
            // while enumerating it would throw. A removed entry that was selected is deselected
            // before its GameObject is destroyed.
            _teleportTargets.Remove(keyValuePair.Key);
            _orderedUIElements.Remove(keyValuePair.Value);
            
            if(_selectedTeleportTarget == keyValuePair.Value)
                SelectTeleportTarget(null, false);
            
            Destroy(keyValuePair.Value.gameObject);
        }
        
        // Ensure order
        _validNexuses.Sort(NexusUIFastTravelSorter);
        // Moving each entry of the sorted list to the last sibling leaves the hierarchy in sorted
        // order, and the same move to the end of _orderedUIElements keeps the navigation list
        // matching it.
        foreach (MachineInstanceRef<NexusInstance> nexusInstance in _validNexuses)
        {
            if (!_teleportTargets.TryGetValue(nexusInstance.instanceId, out NexusUITeleportTarget exists))
                continue;
            
            exists.transform.SetAsLastSibling();
            
            if(_orderedUIElements.Contains(exists))
                _orderedUIElements.Remove(exists);
            _orderedUIElements.Add(exists);
        }
    }

    /// <summary>
    /// Orders by team priority first, then by ordinal name. Team_3 (1) comes before Team_1 (3) and
    /// None (4); within a team, ordinal comparison puts "Beta" before "alpha" because uppercase
    /// letters sort before lowercase.
    /// </summary>
    public static int NexusUIFastTravelSorter(MachineInstanceRef<NexusInstance> nexusA, MachineInstanceRef<NexusInstance> nexusB)
    {
        // Sort by team
        int teamA = GetTeamSortPriority(nexusA.Get().team);
        int teamB = GetTeamSortPriority(nexusB.Get().team);
        if (teamA != teamB)
            return teamA - teamB;
        
        // Sort by name
        return string.CompareOrdinal(nexusA.Get().displayName, nexusB.Get().displayName);
    }

    public static int GetTeamSortPriority(EMultiplayerTeam team)
    {
        int priority = 0; // Uninitialised value should be automatically set, treat as 0 position in sorting
        // Teams not listed here keep 0 and sort ahead of Team_3.
        switch (team)
        {
            case EMultiplayerTeam.Team_3:
                priority = 1;
                break;
            
            case EMultiplayerTeam.Team_2:
                priority = 2;
                break;
            
            case EMultiplayerTeam.Team_1:
                priority = 3;
                break;
            
            case EMultiplayerTeam.None:
                priority = 4;
                break;
        }
        return priority;
    }
}
