/*
 * Tracks one player's networked state and predicts inventory changes on the client before the
 * server answers. MachineInventoryChange and MouseBufferChange are deltas: the first maps an
 * inventory index to changed slots, and the second is a resource id with a signed quantity.
 * NetworkedPlayer mirrors its tool SyncVars into underscored fields, which Update compares and
 * pushes to the third-person animator. On request it streams save data to the asking client in
 * 4096-character chunks that are joined and loaded when the last one arrives. AddPendingAction
 * applies an action's predicted slot changes at once and stores it by actionID. ClearPendingAction
 * undoes a rejected action unless another pending action touches the same slot, then drops it.
 */
using Mirror;
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Maps an inventory index to the slot events changed in it. These maps are merged, subtracted and
/// tested for emptiness while predicting machine inventory changes.
/// </summary>
public class MachineInventoryChange : Dictionary<int, List<NetworkInventorySlot>>
{
    /// <summary>
    /// Appends the other's events to lists under keys already present. A new key takes the other's
    /// list object itself, so both changes then share and mutate that list.
    /// </summary>
    public void Add(MachineInventoryChange other)
    {
        foreach (var (machineNetId, machineSlotEvents) in other)
        {
            if (ContainsKey(machineNetId))
            {
                this[machineNetId].AddRange(machineSlotEvents);
            }
            else
            {
                this[machineNetId] = machineSlotEvents;
            }
        }
    }

    /// <summary>
    /// Removes one matching event, found with Equals, for each event in the other change, so
    /// duplicates must be removed as often as they were added. If execution continues past a failed
    /// assert, a missing key makes the indexer throw and an unmatched event makes RemoveAt(-1)
    /// throw.
    /// </summary>
    public void Remove(MachineInventoryChange other)
    {
        foreach (var (machineNetId, machineSlotEvents) in other)
        {
            DebugUtility.AssertKeyForStd(machineNetId, nameof(MachineInventoryChange), nameof(Remove), this);
            foreach (NetworkInventorySlot otherSlot in machineSlotEvents)
            {
                int mySlotEventIndex = this[machineNetId].FindIndex((slot) => slot.Equals(otherSlot));
                DebugUtility.AssertNotInGame(mySlotEventIndex >= 0, "When trying to remove a machine slot event from another, Could not find matching event: " +  otherSlot);
                this[machineNetId].RemoveAt(mySlotEventIndex);
            }
        }
    }

    /// <summary>
    /// True when there are no keys or every list is empty. Example: {0: [], 2: []} is empty, and
    /// {0: [slot]} is not.
    /// </summary>
    public bool IsEmpty()
    {
        if (Count == 0)
        {
            return true;
        }

        bool result = true;
        foreach (var (machineId, machineSlotEvents) in this)
        {
            DebugUtility.AssertKeyForStd(machineId,nameof(MachineInventoryChange),nameof(IsEmpty), this);
            result = result && (machineSlotEvents.Count == 0);

            if (result == false)
            {
                return false;
            }
        }
        return true;
    }
}

/// <summary>
/// Net change to the cursor stack, held as a resource id and a signed quantity.
/// </summary>
public class MouseBufferChange
{
    public int resID;
    public int deltaQuantity;

    /// <summary>
    /// Example: {5, +2} plus {5, +3} gives {5, +5}, while adding {7, +1} replaces it with {7, +1}.
    /// </summary>
    public void Add(MouseBufferChange other)
    {
        // Fold into our own stack
        if (other.resID == resID)
            deltaQuantity += other.deltaQuantity;
        // Assume that if this is a different item, we want to replace it entirely
        else
        {
            resID = other.resID;
            deltaQuantity = other.deltaQuantity;
        }
    }

    /// <summary>
    /// Example: {5, +3} minus {5, +3} is {5, 0}, while {5, +3} minus {7, +2} becomes {7, -2}.
    /// </summary>
    public void Remove(MouseBufferChange other)
    {
        // Fold into our own stack
        if (other.resID == resID)
            deltaQuantity -= other.deltaQuantity;
        // Just set our initial item
        else
        {
            resID = other.resID;
            deltaQuantity = -other.deltaQuantity;
        }
    }
}

public partial class NetworkedPlayer : NetworkBehaviour
{
    // __INIT__

    public const string PLAYER_JOINED_GAME_MESSAGE = "{0} has Joined the Game";
    public const string PLAYER_LEFT_GAME_MESSAGE = "{0} has Left the Game";
    [SyncVar(hook = nameof(UpdateNetworkID))]
    public string NetworkID;
    /// <summary>
    /// Each tool SyncVar pairs with an underscored field holding the wanted value. Update copies
    /// the underscored value into the SyncVar when they differ and refreshes the third-person
    /// animator, and the hooks copy incoming values back into the underscored field.
    /// </summary>
    [SyncVar(hook = nameof(UpdateUsageStatus))]
    public int toolUsageStatus = 0;
    public int _toolUsageStatus;
    [SyncVar(hook = nameof(UpdateTargetPosition))]
    public Vector3 toolTargetPos = Vector3.zero;
    public Vector3 _toolTargetPos;
    [SyncVar(hook = nameof(UpdateToolbarItem))]
    public int toolID = 7;
    public int _toolID;

    [SyncVar]
    public EMultiplayerTeam _preferredMultiplayerTeam;

    /// <summary>
    /// Set once the last save chunk has been loaded. It gates the periodic toolbar refresh in
    /// Update and backs both readiness properties.
    /// </summary>
    public bool finishedLoading = false;

    public bool IsReadyToStartMultiplayerGame => finishedLoading;

    public PlatformUserId playerID;
    public NetworkedThirdPerson display;
    public NetworkConnection connection;

    /// <summary>
    /// Synced inventory; the local player routes its changes into
    /// Player.instance.inventory.SetFromNetwork.
    /// </summary>
    public readonly SyncDictionary<int, NetworkInventorySlot> networkedInventory = new();

    /// <summary>
    /// Created in OnStartServer. It also holds loadSaveBuffer, where incoming save chunks are
    /// joined.
    /// </summary>
    public ServerInventory serverInventory;
    public PlayerCrafting serverCrafting;

    /// <summary>
    /// Predicted cursor stack for this player. AddPendingAction applies mouse changes to it and
    /// mirrors it into MouseCursorBuffer.instance.
    /// </summary>
    public NetworkInventorySlot mouseBuffer;
    public bool flagForInvRefresh = false;

    public SaveState.ToolbarSettingsData toolbarSettings = new();

    /// <summary>
    /// Predicted actions by actionID, kept until ClearPendingAction. Adding an action with an
    /// existing id replaces the earlier one.
    /// </summary>
    public Dictionary<string, NetworkAction> pendingActions = new Dictionary<string, NetworkAction>();

    /// <summary>
    /// Predicted slot changes per machine id, each keyed by inventory index.
    /// </summary>
    public Dictionary<uint, MachineInventoryChange> pendingMachineInventory = new Dictionary<uint, MachineInventoryChange>();
    /// <summary>
    /// Slots predicted by the latest player-inventory action. Only one such action may be
    /// outstanding, which AddPendingAction asserts.
    /// </summary>
    public List<NetworkInventorySlot> pendingPlayerInventory = new List<NetworkInventorySlot>();
    /// <summary>
    /// Null until the first local mouse action, then the net predicted change to the cursor stack.
    /// </summary>
    public MouseBufferChange pendingMouseBuffer;

    public void UpdateUsageStatus(int oldValue, int newValue)
    {
        DebugUtility.Print("Usage from Server:", $"{newValue}");
        // The host's own player, being both local and server, skips the copy.
        if (!isLocalPlayer || !isServer)
            _toolUsageStatus = newValue;
    }

    public void UpdateTargetPosition(Vector3 oldValue, Vector3 newValue)
    {
        if (!isLocalPlayer || !isServer)
            _toolTargetPos = newValue;
    }

    public void UpdateToolbarItem(int oldValue, int newValue)
    {
        if (!isLocalPlayer || !isServer)
            _toolID = newValue;
    }

	public EMultiplayerTeam preferredMultiplayerTeam => _preferredMultiplayerTeam;

    public bool FinishedLoading => finishedLoading;
    // __PUBLIC_METHODS__

    public void Awake()
    {
    }

    /// <summary>
    /// For remote players, the synced tool values are copied into the underscored fields so Update
    /// finds no difference and does not overwrite the synced values with defaults. A pickup
    /// particle effect marks their arrival.
    /// </summary>
    public override void OnStartClient()
    {
        base.OnStartClient();
        DebugUtility.Print("Client Joined Server:", $"{gameObject.GetDebugName()}");

        display.netId = netId;

        if (!isLocalPlayer)
        {
            _toolUsageStatus = toolUsageStatus;
            _toolTargetPos = toolTargetPos;
            _toolID = toolID;
            ParticleSpawner.SpawnParticles("generic_item_pickup", transform.position);
        }
    }

    /// <summary>
    /// Binds this object as the local player: it activates the child Player, registers itself,
    /// subscribes to inventory sync, asks the server for save data and pushes the current toolbar.
    /// </summary>
    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();

        DebugUtility.Print("Local Player Singleton Created", $"{netId}");
        GetComponentInChildren<Player>(true).gameObject.SetActive(true);
        Player.instance.networkedPlayer = this;
        SetMyName();
        networkedInventory.Callback += Player.instance.inventory.SetFromNetwork;
        NetworkLibrary.RunStateChange();
        RequestInitialSaveData();
        UpdateToolbarIndex(ToolbarUI.instance.currentHotbarSelection);
        UpdateToolbarSettings(Player.instance.data.saveState.playerSaveInfo.toolbarData);
        // On a dedicated server, holding Sprint while joining picks Team_1 and holding
        // SprintModifier picks Team_2; Sprint is checked first.
        if (GameContext.instance.serverState == GameContext.HeadlessServerState.Dedicated)
        {
            if (ReInput.players.GetPlayer(0).GetButton(RewiredConsts.Action.Sprint))
            {
                MultiplayerPlayerList.AddPlayerAsTeam(EMultiplayerTeam.Team_1, netId, true);
            }
            else if (ReInput.players.GetPlayer(0).GetButton(RewiredConsts.Action.SprintModifier))
            {
                MultiplayerPlayerList.AddPlayerAsTeam(EMultiplayerTeam.Team_2, netId, true);
            }
            SetPreferredMultiplayerTeamOnHost(preferredMultiplayerTeam);
        }

        // A Dedicated session is not PublishedDedicated, so it also takes the else branch and the
        // host receives a second team request.
        if (GameContext.instance.serverState == GameContext.HeadlessServerState.PublishedDedicated)
        {
            SetPreferredMultiplayerTeamOnHost(MultiplayerPlayerList.GetPreferredMultiplayerTeam);
        }
        else
        {
            SetPreferredMultiplayerTeam(MultiplayerPlayerList.GetPreferredMultiplayerTeam);
        }

        // Moves the machine manager to the player's position; any exception from this is
        // swallowed.
        if (MachineManager.Instance != null)
        {
            try
            {
                MachineManager.Instance.transform.position =
                    Player.instance.transform.position;
            }
            catch (Exception)
            {
            }
        }
        
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        // The server-side inventory exists only where OnStartServer has run.
        serverInventory = new ServerInventory(this);
    }
    
    public override void OnStopAuthority()
    {
        // The third-person display object is destroyed as soon as authority over this player ends.
        Destroy(display.gameObject);
        base.OnStopAuthority();
    }

    public override void OnStopClient()
    {
        base.OnStopClient();
    }

    public override void OnStopServer()
    {
        base.OnStopServer();
    }

    public void UpdateNetworkID(string oldValue, string newValue)
    {
        NetworkID = newValue;
    }

    /// <summary>
    /// requiresAuthority = false lets any client call this command on any player object; the server
    /// just stores the settings.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void UpdateToolbarSettings(SaveState.ToolbarSettingsData toolbar)
    {
        toolbarSettings = toolbar;
    }

    /// <summary>
    /// Same effect as UpdateToolbarIndex: both store the selected index on the server.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void UpdateToolbarSelection(int selectedIndex)
    {
        toolbarSettings.selectedIndex = selectedIndex;
    }

    [Command(requiresAuthority = false)]
    public void UpdateToolbarIndex(int selectedIndex)
    {
        toolbarSettings.selectedIndex = selectedIndex;
    }

    /// <summary>
    /// Mirror fills sender with the calling connection, so the save data goes back only to the
    /// client that asked.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void RequestInitialSaveData(NetworkConnectionToClient sender = null)
    {
        StartCoroutine(SendSaveString(sender));
    }

    /// <summary>
    /// Sets only the underscored fields on the server. The next Update copies them into the
    /// SyncVars, which then reach other clients.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void UpdateEquipment(int resourceID, Vector3 targetPos, int usageStatus)
    {
        _toolID = resourceID;
        _toolTargetPos = targetPos;
        _toolUsageStatus = usageStatus;
    }

    /// <summary>
    /// Stores the team locally before asking the host to assign it.
    /// </summary>
    public void SetPreferredMultiplayerTeam(EMultiplayerTeam team)
    {
        MultiplayerPlayerList.GetPreferredMultiplayerTeam = team;
        SetPreferredMultiplayerTeamOnHost(team);
    }

    /// <summary>
    /// Unlike the other commands, this one needs authority, so only the owning client can call it.
    /// </summary>
    [Command]
    public void SetPreferredMultiplayerTeamOnHost(EMultiplayerTeam team)
    {
        MultiplayerPlayerList.AddPlayerAsTeam(team, netId);
    }

    /// <summary>
    /// Sends save data to one client in chunks of at most 4096 characters, one chunk per frame.
    /// Example: 10000 characters gives numTotal = (10000 + 4095) / 4096 = 3 chunks of 4096, 4096
    /// and 1808. An empty or null result still sends one empty chunk, so the client finalizes.
    /// </summary>
    public IEnumerator SendSaveString(NetworkConnectionToClient sender)
    {
        const int CHUNK_SIZE = 4096;
        string saveString = SaveState.SerializeObject(LoadOrCreateSaveFile()) ?? string.Empty;
        int numTotal = Mathf.Max(1, (saveString.Length + CHUNK_SIZE - 1) / CHUNK_SIZE);
        for (int i = 0; i < numTotal; ++i)
        {
            int start = i * CHUNK_SIZE;
            string partialData = start < saveString.Length
                ? saveString.Substring(start, Mathf.Min(CHUNK_SIZE, saveString.Length - start))
                : string.Empty;
            LoadInitialSaveDataFromServer(sender, partialData, i, numTotal);
            yield return null;
        }
    }
    
    /// <summary>
    /// Runs on the target client. It appends each chunk to loadSaveBuffer and, on the last index,
    /// deserializes, empties the buffer, loads the inventory and marks loading finished. Example:
    /// with numTotal 3, chunks 0 and 1 only accumulate and chunk 2 completes the load.
    /// </summary>
    [TargetRpc]
    public void LoadInitialSaveDataFromServer(NetworkConnection connection, string partialData, int index, int numTotal)
    {
        StringBuilder accumulatedData = new StringBuilder(serverInventory.loadSaveBuffer);
        accumulatedData.Append(partialData);
        serverInventory.loadSaveBuffer = accumulatedData.ToString();

        // The chunk with index numTotal - 1 finalizes, so earlier chunks must already be in the
        // buffer when it arrives.
        if (index.Mod(numTotal) >= numTotal - 1)
        {
            SaveState.PlayerSaveInfo incomingSaveData = SaveState.DeserializeObject<SaveState.PlayerSaveInfo>(serverInventory.loadSaveBuffer);

            // Emptied before loading so a later transfer starts from an empty buffer.
            serverInventory.loadSaveBuffer = string.Empty;
            LoadInventoryFromSave(incomingSaveData);
            SetPlayerFinishedLoading();
        }
    }

    public void SetPlayerFinishedLoading()
    {
        DebugUtility.Print("Player", $"{gameObject.GetDebugName()} finished identifying");
        finishedLoading = true;
    }

	/// <summary>
	/// The player inventory goes straight to the slot overload. Other categories are first set as
	/// InventoryUI's shown inventory, the UI is refreshed, and the machine's canvas is made fully
	/// opaque.
	/// </summary>
	public static void DisplayInventory(InventoryWrapper inv, bool delta)
	{
		if (inv.category == InventoryWrapper.Category.PlayerInventory)
		{
			DisplayInventory(inv.inventory, delta);
		}
		else
		{
			var category = inv.category;
			var craftingCategory = inv.craftingCategory;
			var machineInstance = inv.machineInstance;
			if (category == InventoryWrapper.Category.ExternalMachine)
			{
				craftingCategory = RecipeLocationCategory.ForMachine(machineInstance).type switch
				{
					RecipeLocationCategory.Type.BaseCrafting => InventoryWrapper.Category.BaseCrafting,
					RecipeLocationCategory.Type.WristCrafting => InventoryWrapper.Category.PlayerExternalCrafting,
					RecipeLocationCategory.Type.NotCraftable => InventoryWrapper.Category.ExternalMachine,
					_ => InventoryWrapper.Category.None
				};
			}

            InventoryUI manager = InventoryUI.instance;
			if (manager)
			{
				manager.shownInventory = inv;
				manager.OnUpdateUI();
				machineInstance.metaContext.transform.GetComponent<CanvasGroup>().alpha = 1;
			}
			
			DisplayInventory(inv.inventory, delta);
		}
	}

	/// <summary>
	/// Sets the local player's flagForRefresh if any slot holds a positive quantity; it never
	/// clears the flag.
	/// </summary>
	public static void DisplayInventory(ICollection<NetworkInventorySlot> slots, bool delta)
	{
		foreach (NetworkInventorySlot slot in slots)
		{
			Player.instance.networkedPlayer.serverInventory.flagForRefresh |= (slot is {quantity: > 0});
		}
	}

	/// <summary>
	/// Applies a predicted action at once and records it so ClearPendingAction can later confirm or
	/// undo it.
	/// </summary>
	public void AddPendingAction(NetworkAction action)
    {
        pendingActions[action.actionID] = action;
        switch (action.inventoryType)
        {
            case NetworkAction.TargetInventory.Machine:
                {
                    NetworkAction.MachineAction machineAction = (NetworkAction.MachineAction)action;
                    IEnumerable<NetworkInventorySlot> affectedSlots = action.GetAffectedSlots();
                    if (MachineManager.Instance.machineRefById.TryGetValue(machineAction.machineId, out GenericMachineInstanceRef machine))
                    {
                        // True only on the object whose transform is the local Player's root, so
                        // remote players' actions do not refresh this client's display.
                        if (transform == Player.instance.transform.root)
                        {
                            DisplayInventory(new InventoryWrapper(machine), true);
                        }
                        
                        // Slots at or past the machine inventory's slotMax are dropped.
                        var affectedMachineSlots = affectedSlots.Where((slot) => machine.GetInventory(machineAction.machineInventoryNum).slotMax > slot.slotIndex).ToList();

                        if (affectedMachineSlots.Any())
                        {
                            // Slot amounts are written here only for a machine that already has
                            // pending changes; a first action for a machine is just recorded.
                            if (pendingMachineInventory.TryGetValue(machineAction.machineId, out var machineDelta))
                            {
                                foreach (NetworkInventorySlot pendingAffectedSlot in affectedMachineSlots)
                                {
                                    NetworkInventorySlot affectedSlot = pendingAffectedSlot;
                                    // Has this slot been affected by another action?
                                    if (machineDelta.TryGetValue(machineAction.machineInventoryNum,
                                            out List<NetworkInventorySlot> pendingSlotChanges))
                                    {
                                        // The last pending event for the same inventory, slot and
                                        // resource wins. Example: pending events of 4 then 6 on
                                        // slot 3, plus a new event of 2, write an amount of 8.
                                        NetworkInventorySlot? finalSlotResult = null;
                                        foreach (NetworkInventorySlot pendingSlot in pendingSlotChanges)
                                        {
                                            // Fold any further actions that affect this slot so we can later reject the server's response and predict the actual result
                                            if (pendingSlot.inventoryIndex == affectedSlot.inventoryIndex &&
                                                pendingSlot.slotIndex == affectedSlot.slotIndex &&
                                                pendingSlot.resID == affectedSlot.resID)
                                            {
                                                finalSlotResult = pendingSlot;
                                            }
                                        }

                                        if (finalSlotResult != null)
                                        {
                                            affectedSlot.quantity += finalSlotResult.Value.quantity;
                                        }
                                    }
                                    else
                                    {
                                        machineDelta[machineAction.machineInventoryNum] = new List<NetworkInventorySlot>();
                                    }

                                    // Overwrites the slot amount with the folded prediction rather
                                    // than adding to it.
                                    machine.GetInventory(machineAction.machineInventoryNum).resources[affectedSlot.slotIndex].amount =
                                        affectedSlot.quantity;
                                    machineDelta[machineAction.machineInventoryNum].Add(affectedSlot);

                                    if (transform == Player.instance.transform.root)
                                    {
                                        DisplayInventory(new InventoryWrapper(machine), true);
                                    }
                                }
                            }
                            else
                            {
                                // The affected list is stored as is, so later actions append to
                                // it.
                                pendingMachineInventory[machineAction.machineId] =
                                    new MachineInventoryChange
                                        { [machineAction.machineInventoryNum] = affectedMachineSlots };
                            }
                        }
                    }

                    break;
                }
            case NetworkAction.TargetInventory.MouseBuffer:
            {
                if (transform == Player.instance.transform.root)
                {
                    // The first mouse action starts from a zero change on the current resource.
                    // Example: a buffer holding 3 of resource 5 yields {5, 0}.
                    if (pendingMouseBuffer == null)
                    {
                        pendingMouseBuffer = new MouseBufferChange
                        {
                            resID = mouseBuffer.resID,
                            deltaQuantity = mouseBuffer.quantity
                        };
                        pendingMouseBuffer.Remove(new MouseBufferChange
                        {
                            resID = mouseBuffer.resID,
                            deltaQuantity = mouseBuffer.quantity
                        });
                    }

                    // Each affected slot is folded into the net change and the predicted buffer.
                    // The cursor buffer is then set to match, going inactive at a quantity of 0 or
                    // less.
                    foreach (NetworkInventorySlot pendingMouse in action
                        .GetAffectedSlots())
                    {
                        pendingMouseBuffer.Add(new MouseBufferChange
                        {
                            resID = pendingMouse.resID,
                            deltaQuantity = pendingMouse.quantity
                        });
                        mouseBuffer.Add(pendingMouse);
                    }

                    MouseCursorBuffer.instance.type = mouseBuffer.resID;
                    MouseCursorBuffer.instance.count = mouseBuffer.quantity;
                    MouseCursorBuffer.instance.isActive = mouseBuffer.quantity > 0;
                }
            }
                break;
            case NetworkAction.TargetInventory.Player:
            {
                // Only one player-inventory prediction may be outstanding at a time.
                DebugUtility.Assert(pendingPlayerInventory.Count == 0);
                pendingPlayerInventory = action.GetAffectedSlots().ToList();
                foreach (NetworkInventorySlot affectedSlot in pendingPlayerInventory)
                {
                    // Slots with inventory index 0 replace the server inventory entry, and other
                    // indices go to the fabrication grid, both at slotIndex.
                    if (affectedSlot.inventoryIndex == 0)
                    {
                        serverInventory.inventory[affectedSlot.slotIndex] = affectedSlot;
                    }
                    DisplayInventory(new InventoryWrapper(serverInventory.inventory), true);
                    if (affectedSlot.inventoryIndex != 0)
                    {
                        serverCrafting.fabricationGrid[affectedSlot.slotIndex] = affectedSlot;
                    }
                    DebugUtility.Print("CRAFT_PLAYER:", $"CraftingCategory: {RecipeLocationCategory.Type.WristCrafting}. Updating Tables for {(transform == Player.instance.transform.root ? "Local Player" : "Remote")}");
                    // Both crafting tables are rebuilt for every affected slot.
                    Player.instance.crafting.UpdateTables(RecipeLocationCategory.Type.WristCrafting, clearResponses: true);
                    Player.instance.crafting.UpdateTables(RecipeLocationCategory.Type.BaseCrafting, clearResponses: true);
                }
            }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Does nothing for unknown ids. A rejected action is undone unless another pending action
    /// touches the same slot. Then, whatever the outcome, the display is refreshed, the local
    /// predicted state is reduced and the action is removed.
    /// </summary>
    public void ClearPendingAction(string actionID, bool successful)
    {
        if (pendingActions.TryGetValue(actionID, out NetworkAction targetedAction))
        {
            if (successful == false)
            {
                switch (targetedAction.inventoryType)
                {
                    case NetworkAction.TargetInventory.Machine:
                        {
                            MachineInventoryChange inventoryChange = new MachineInventoryChange();
                            NetworkAction.MachineAction machineAction = (NetworkAction.MachineAction)targetedAction;
                            IEnumerable<NetworkInventorySlot> affectedSlots = targetedAction.GetAffectedSlots();
                            if (MachineManager.Instance.machineRefById.TryGetValue(machineAction.machineId, out GenericMachineInstanceRef machine))
                            {
                                if (transform == Player.instance.transform.root)
                                {
                                    DisplayInventory(new InventoryWrapper(machine), true);
                                }
                                // Only slots within the machine inventory's slotMax are restored.
                                var affectedMachineSlots = affectedSlots.Where((slot) => machine.GetInventory(machineAction.machineInventoryNum).slotMax > slot.slotIndex);
                                affectedMachineSlots.ForEach((affectedSlot) =>
                                {
                                    // Has this slot been affected by another action? Don't overwrite those
                                    bool collidesWithPendingAction =
                                        pendingActions.Values.Any((otherPendingAction) =>
                                            otherPendingAction != targetedAction &&
                                            otherPendingAction.GetAffectedSlots().Any((otherPendingActionSlot) =>
                                                otherPendingActionSlot.inventoryIndex ==
                                                affectedSlot.inventoryIndex &&
                                                otherPendingActionSlot.slotIndex == affectedSlot.slotIndex &&
                                                otherPendingActionSlot.resID ==
                                                affectedSlot.resID));
                                    // Each restored slot gets its quantity added back; a refused
                                    // add logs an error instead of being recorded.
                                    if (collidesWithPendingAction == false)
                                    {
                                        _ = machine.GetInventory(machineAction.machineInventoryNum).resources[
                                                affectedSlot.slotIndex].TryAddQuantity(
                                                affectedSlot.quantity).ToFalse(() =>
                                                Debug.LogError(
                                                    $"Can't make up on {machineAction.changeType}e action with {affectedSlot.quantity} {ResourceInfo.GetInfo(affectedSlot.resID).name} in slot {machineAction.machineInventoryNum}-{affectedSlot.slotIndex} failed, despite our prediction of no interference in player's behalf - {gameObject.GetDebugName()}"))
                                            .ToTrue(() =>
                                            {
                                                if (inventoryChange.TryGetValue(machineAction.machineInventoryNum,
                                                        out List<NetworkInventorySlot> modifiedSLots))
                                                {
                                                    modifiedSLots.Add(affectedSlot);
                                                }
                                                else
                                                {
                                                    inventoryChange[machineAction.machineInventoryNum] =
                                                        new List<NetworkInventorySlot> { affectedSlot };
                                                }
                                            });
                                    }
                                });

                                // A refresh happens only if at least one slot was restored.
                                if (inventoryChange.IsEmpty() == false)
                                {
                                    if (transform == Player.instance.transform.root)
                                    {
                                        DisplayInventory(new InventoryWrapper(machine), true);
                                    }
                                }
                            }
                            break;
                        }
                    case NetworkAction.TargetInventory.MouseBuffer:
                        {
                            // Another pending action collides when it has a cursor slot (inventory
                            // index -1) with the same resource.
                            NetworkAction.MouseBufferAction mouseAction = (NetworkAction.MouseBufferAction)targetedAction;
                            // Has this slot been affected by another action? Don't pick it up from our mouse buffer - just leave it
                            bool collidesWithPendingAction =
                                pendingActions.Values.Any((otherPendingAction) =>
                                    otherPendingAction != targetedAction &&
                                    otherPendingAction.GetAffectedSlots().Any((otherPendingActionSlot) =>
                                        otherPendingActionSlot.inventoryIndex == -1 &&
                                        otherPendingActionSlot.resID == mouseAction.buffer.resID));
                            if (collidesWithPendingAction == false)
                            {
                                switch (mouseAction.changeType)
                                {
                                    // A failed Add is undone by cancelling the cursor stack, which
                                    // clears it.
                                    case NetworkAction.ChangeType.Add:
                                        MouseCursorBuffer.instance.DoTransferXResources(mouseAction.deltaResults, SlotTransferMode.CancelTransfer, 0, -1, mouseAction.transferResultantSlot, false, true, true);
                                        break;
                                    // A failed Remove restores the held count to deltaResults
                                    // through SetFromRecipe, keeping the current type.
                                    case NetworkAction.ChangeType.Remove:
                                        MouseCursorBuffer.instance.DoTransferXResources(mouseAction.deltaResults, SlotTransferMode.SetFromRecipe, 0, -1, mouseAction.transferResultantSlot, false, true, true);
                                        break;
                                    default:
                                        throw new ArgumentOutOfRangeException();
                                }
                            }
                            
                            break;
                        }
                    case NetworkAction.TargetInventory.Player:
                        {
                            // Here a collision is any slot of another pending action that equals a
                            // slot now in the server inventory.
                            NetworkAction.PlayerSlotAction mouseAction = (NetworkAction.PlayerSlotAction)targetedAction;
                            // Has this slot been affected by another action? Don't overwrite those
                            bool collidesWithPendingAction =
                                pendingActions.Values.Any((otherPendingAction) =>
                                    otherPendingAction != targetedAction &&
                                    otherPendingAction.GetAffectedSlots().Any((otherPendingActionSlot) =>
                                        serverInventory.inventory.Contains(otherPendingActionSlot)));
                            if (collidesWithPendingAction == false)
                            {
                                // The action's PopulateInventory writes its saved slots back into
                                // the server inventory.
                                mouseAction.PopulateInventory(serverInventory.inventory);
                                var stateFP = Player.instance.crafting;
                                var invType = stateFP.displayedCategory;
                                if (Player.instance.transform.root == stateFP.transform.root &&
                                    RecipeLocationCategory.Of(stateFP.displayedCategory).type != RecipeLocationCategory.Type.NotCraftable)
                                {
                                    InventoryUI.instance?.OnUpdateUI();
                                }

                                // Only the player inventory and external machine categories are
                                // displayed; any other category fails the assert.
                                switch (invType)
                                {
                                    case InventoryWrapper.Category.PlayerInventory:
                                    {
                                        DisplayInventory(new InventoryWrapper(serverInventory.inventory), true);
                                        break;
                                    } 
                                    case InventoryWrapper.Category.ExternalMachine:
                                    {
                                        DisplayInventory(new InventoryWrapper(MenuSystem.openMachine), true);

                                        break;
                                    }
                                    default:
                                    {
                                        DebugUtility.Assert(false, $"Inventory Type not valid for displaying inventory: {invType}");
                                        break;
                                    }
                                }

                            }

                        }
                        break;
                    default:
                        break;
                }
            }
            // This bookkeeping runs for confirmed and rejected actions alike.
            switch (targetedAction.inventoryType)
            {
                case NetworkAction.TargetInventory.Machine:
                {
                    if (transform == Player.instance.transform.root)
                    {
                        MachineManager.Instance.machineRefById.TryGetValue(((NetworkAction.MachineAction) targetedAction).machineId, out GenericMachineInstanceRef machine);
                        DisplayInventory(new InventoryWrapper(machine), false);
                    }

                    break;
                }
                case NetworkAction.TargetInventory.MouseBuffer:
                {
                    if (transform == Player.instance.transform.root)
                    {
                        // The action's buffer change is subtracted from the net predicted change.
                        pendingMouseBuffer.Remove(((NetworkAction.MouseBufferAction) targetedAction).buffer);
                    }
                    break;
                }
                case NetworkAction.TargetInventory.Player:
                {
                    InventoryUI.instance?.OnUpdateUI();
                    if (transform == Player.instance.transform.root)
                    {
                        // Clearing here lets the next player-inventory action pass the assert in
                        // AddPendingAction.
                        pendingPlayerInventory.Clear();
                    }
                    break;
                }
                default:
                    break;
            }
            // Removed last, so the collision checks above ran with this action still stored,
            // excluding it only by reference.
            pendingActions.Remove(actionID);
        }
    }

    // __UPDATES__
    public void Update()
    {
        if (toolUsageStatus != _toolUsageStatus)
        {
            toolUsageStatus = _toolUsageStatus;
            ThirdPersonDisplayAnimator display = this.display.GetComponentInChildren<ThirdPersonDisplayAnimator>();
            if (display)
            {
                display.SetEquippedTool(ResourceInfo.GetInfo(toolID) as EquippableResourceInfo, toolTargetPos, toolUsageStatus);
            }

            if (isLocalPlayer)
            {
                // The local player calls the hook directly with the same two values; the hook
                // copies back only when this is not the host's own player.
                UpdateUsageStatus(toolUsageStatus, _toolUsageStatus);
            }
        }

        if (toolTargetPos != _toolTargetPos)
        {
            toolTargetPos = _toolTargetPos;
            ThirdPersonDisplayAnimator display = this.display.GetComponentInChildren<ThirdPersonDisplayAnimator>();
            if (display)
            {
                display.SetEquippedTool(ResourceInfo.GetInfo(toolID) as EquippableResourceInfo, toolTargetPos, toolUsageStatus);
            }
            else
                Debug.LogWarning("");

            if (isLocalPlayer)
            {
                UpdateTargetPosition(toolTargetPos, _toolTargetPos);
            }
        }

        if (toolID != _toolID)
        {
            int oldToolId = toolID;
            toolID = _toolID;
            ThirdPersonDisplayAnimator display = this.display.GetComponentInChildren<ThirdPersonDisplayAnimator>();
            if (display)
            {
                DebugUtility.Print("Updating Visual Controller For Networked Player to", $"{toolID}");
                display.SetEquippedTool(ResourceInfo.GetInfo(toolID) as EquippableResourceInfo, toolTargetPos, toolUsageStatus);
                if (isLocalPlayer)
                {
                    // Here the hook call happens only when a display animator was found.
                    UpdateToolbarItem(oldToolId, _toolID);
                }
            }
        }

        DebugUtility.Print("Inventory Size", $"{networkedInventory.Count}");
        // The flag is reset before displaying, so each raised flag causes one refresh.
        if (flagForInvRefresh)
        {
            flagForInvRefresh = false;
            DisplayInventory(new InventoryWrapper(serverInventory.inventory), true);
        }

        if (finishedLoading)
        {
            // Example: with a 5-second interval at 60 frames per second, the selection is resent
            // about every 300 frames.
            timeSinceToolbarUpdated += Time.deltaTime;

            if (timeSinceToolbarUpdated >= TOOLBAR_REFRESH_INTERVAL)
            {
                timeSinceToolbarUpdated = 0;

                if (display == null)
                {
                    DebugUtility.LogWarning(nameof(NetworkedPlayer), "Player model has not been spawned on client" + gameObject.GetDebugName());
                }
                else
                {
                    UpdateToolbarIndex(ToolbarUI.instance.currentHotbarSelection);
                    UpdateToolbarSelection(ToolbarUI.instance.currentHotbarSelection); // Called periodically to keep the toolbar selection up-to-date even after interact requests, as the toolbar selection is altered client-side again even after the server changes it.
                }
            }
        }
        

    }

    /// <summary>
    /// Resource info for the currently synced tool id.
    /// </summary>
    public ResourceInfo SelectedToolbarInfo()
    {
        return ResourceInfo.GetInfo(toolID);
    }

    #region Player Save File

    /// <summary>
    /// The second SetRotation, with the display's rotation, replaces the root's rotation. This
    /// matches LoadInventoryFromSave, which applies the saved rotation to the display.
    /// </summary>
    public void WriteToSaveFile(ref SaveState.PlayerSaveInfo saveData)
    {
        saveData.toolbarData = toolbarSettings;
        serverInventory.SaveStateTo(ref saveData);
        saveData.SetPosition(transform.root.position);
        saveData.SetRotation(transform.rotation);
        saveData.SetRotation(display.transform.rotation);

        saveData.lastUsedUsername = Game.main_player.playerName;
        try
        {
            if (saveData.myProgress == null)
            {
                // Progress is created only when missing, so an existing record is kept. Any
                // exception is logged without stopping the save.
                saveData.myProgress = new PlayerProgressionTracking(this, loadData: false);
            }
        }
        catch (Exception e)
        {
            DebugUtility.LogException(e);
        }
    }

    /// <summary>
    /// Runs WriteToSaveFile on the player save info read from Player.instance.data and returns that
    /// value for SendSaveString to serialize.
    /// </summary>
    public SaveState.PlayerSaveInfo LoadOrCreateSaveFile()
    {
        DebugUtility.LogVerbose(nameof(LoadOrCreateSaveFile));
        SaveState currentFileData = Player.instance.data.saveState;
        SaveState.PlayerSaveInfo playerSaveState = currentFileData.playerSaveInfo;

        WriteToSaveFile(ref playerSaveState);
        DebugUtility.AssertNotNull(playerSaveState);

        // When both StartupSettings flags are set, a listener is added to onConfigurationComplete
        // on every call.
        if (StartupSettings.servingFile && StartupSettings.usedArchipelago)
            StartupSettings.onConfigurationComplete.AddListener(MultiplayerPlayerList
                .PopulatePlayerDataFromArchipelago);

        return playerSaveState;
    }

    /// <summary>
    /// Applies loaded save data in order: inventory and its display, toolbar, position and
    /// rotation, then player progress.
    /// </summary>
    public void LoadInventoryFromSave(SaveState.PlayerSaveInfo saveData)
    {
        serverInventory.LoadSave(saveData);
        DisplayInventory(new InventoryWrapper(serverInventory.inventory), true);
        ToolbarUI.instance?.SetFromPlayer();
        // Placed 0.5 units above the saved position.
        transform.root.position =
            saveData.desiredPosition + Vector3.up * 0.5f;
        display.transform.rotation = saveData.rotation;

        if (saveData.myProgress != null)
        {
            try
            {
                // An empty bioprint table is seeded with zero entries for the flesh jar variant
                // and for each xenofauna core id. The progress is then handed to serverCrafting,
                // and any exception is logged.
                if (saveData.myProgress.BioprintsByVariant.Count == 0)
                {
                    saveData.myProgress.BioprintsByVariant[GameData.instance.fabricationJarFleshVariant] = 0;
                    foreach (var xenofauna in GameData.instance.rfLibraryAccess.xenofauna)
                    {
                        saveData.myProgress.BioprintsByVariant[xenofauna.core.id] = 0;
                    }
                }
                this.serverCrafting.playerProgress = saveData.myProgress;
            }
            catch (Exception e)
            {
                DebugUtility.LogException(e);
            }
        }

    }

    #endregion

	/// <summary>
	/// Seconds since the hotbar selection was last sent; this only counts after loading finishes.
	/// </summary>
	float timeSinceToolbarUpdated = 0.0f;
	public const float TOOLBAR_REFRESH_INTERVAL = 5.0f;
}
