/*
 * Routes gameplay actions between clients and the host over Mirror. A client calls NetworkAction,
 * which gives the action an ID and type, stores it as pending on the local player and sends an
 * ActionMessage. On the host, the registered handler passes it to Host_Enqueue, which drains a
 * queue through Host_ProcessAction. A successful action is broadcast to every client as an
 * InfoMessage, and the sender gets a ResponseMessage that resolves its pending entry. The rest
 * builds machines from build infos, maps action classes to enum values, and looks up players,
 * player visuals and deferred player callbacks.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public static partial class NetworkLibrary
{
    /// <summary>
    /// Carries one client action to the host; the host's handler feeds it to Host_Enqueue together
    /// with the sending connection.
    /// </summary>
    public struct ActionMessage : NetworkMessage
    {
        public NetworkAction action;
    }

    /// <summary>
    /// appliedOnHost lets a host client skip an action whose state the host has already applied.
    /// </summary>
    public struct InfoMessage : NetworkMessage
    {
        public NetworkActionInfo info;
        public bool appliedOnHost;
    }

    /// <summary>
    /// Pairs the outcome with actionID so the sending client can find the matching pending action.
    /// </summary>
    public struct ResponseMessage : NetworkMessage
    {
        public string actionID;
        public bool success;
    }

    /// <summary>
    /// FIFO of actions waiting for the host; Host_Enqueue fills it and drains it in the same call.
    /// </summary>
    public static readonly Queue<EnqueuedNetworkAction> hostQueue = new Queue<EnqueuedNetworkAction>();
    /// <summary>
    /// Added to only by Host_RecordDelta here, which skips null deltas.
    /// </summary>
    public static readonly List<NetworkActionInfo> hostDeltas = new List<NetworkActionInfo>();

    public static readonly Dictionary<uint, NetworkedThirdPerson> playerVisuals = new Dictionary<uint, NetworkedThirdPerson>();

    /// <summary>
    /// Callbacks keyed by player netId that wait until the player can be found;
    /// RegisterPlayerVisual flushes them.
    /// </summary>
    static readonly Dictionary<uint, List<Action<NetworkedPlayer>>> pendingPlayerCallbacks = new Dictionary<uint, List<Action<NetworkedPlayer>>>();
    /// <summary>
    /// Maps an action's runtime class to its enum value; GetActionType fills it lazily on first
    /// use.
    /// </summary>
    static readonly Dictionary<Type, NetworkAction.NetworkActionType> actionTypes = new Dictionary<Type, NetworkAction.NetworkActionType>();
    /// <summary>
    /// Re-entrancy guard: while true, Host_Enqueue only appends and leaves the draining to the
    /// outer call.
    /// </summary>
    static bool processingHostQueue;
    /// <summary>
    /// Makes RegisterHandlers idempotent so the lazy calls from NetworkAction and Host_AddAction
    /// register each handler once.
    /// </summary>
    static bool handlersRegistered;

    public static bool AmIHostForGame => NetworkServer.active;

    /// <summary>
    /// Uses Unity's frame count, so the tick advances once per rendered frame on the host.
    /// </summary>
    public static long CurrentTick => Time.frameCount;

    public static NetworkedPlayer LocalPlayer => NetworkClient.localPlayer != null ? NetworkClient.localPlayer.GetComponent<NetworkedPlayer>() : null;

    /// <summary>
    /// Registers the host-side handler for incoming actions and the client-side handlers for infos,
    /// responses and game state, at most once per process.
    /// </summary>
    public static void RegisterHandlers()
    {
        if (handlersRegistered)
            return;
        handlersRegistered = true;
        NetworkServer.RegisterHandler<ActionMessage>((sender, message) => Host_Enqueue(sender, message.action));
        NetworkClient.RegisterHandler<InfoMessage>(OnClientInfo);
        NetworkClient.RegisterHandler<ResponseMessage>(OnClientResponse);
        NetworkClient.RegisterHandler<MultiplayerGameState.GameRuntimeState>(state => MultiplayerGameState.instance.Client_UpdateStateFromHost(state));
    }

    #region Client

    /// <summary>
    /// Identify must run before AddPendingAction so the pending entry is keyed by the final
    /// actionID. Without a local player the action is still sent, but no response can be matched to
    /// it.
    /// </summary>
    public static void NetworkAction(NetworkAction action)
    {
        RegisterHandlers();
        Identify(action);
        LocalPlayer?.AddPendingAction(action);
        NetworkClient.Send(new ActionMessage { action = action });
    }

    static void OnClientInfo(InfoMessage message)
    {
        // On a host client, processing an action the host already applied would apply it twice.
        if (message.appliedOnHost && NetworkClient.isHostClient)
            return;
        message.info.ProcessOnClient();
    }

    static void OnClientResponse(ResponseMessage message)
    {
        NetworkedPlayer player = LocalPlayer;
        if (player == null)
            return;
        // HandleResponse runs only if the action is still pending, but ClearPendingAction is
        // called either way.
        if (player.pendingActions.TryGetValue(message.actionID, out NetworkAction action))
            action.HandleResponse(message.success);
        player.ClearPendingAction(message.actionID, message.success);
    }

    #endregion

    #region Host

    /// <summary>
    /// Uses the host's own client connection as the sender. If the cast yields null,
    /// Host_ProcessAction sends no response and Host_SendInfo takes the empty-sender path.
    /// </summary>
    public static void Host_AddAction(NetworkAction action)
    {
        RegisterHandlers();
        Host_Enqueue(NetworkClient.connection as NetworkConnectionToClient, action);
    }

    public static void Host_Enqueue(NetworkConnectionToClient sender, NetworkAction action)
    {
        hostQueue.Enqueue(new EnqueuedNetworkAction { sender = sender, action = action });
        // An action that enqueues another while it is being processed reaches this return. The
        // outer loop then runs the new action after the current one, so A enqueuing B processes as
        // A then B rather than nesting.
        if (processingHostQueue)
            return;
        processingHostQueue = true;
        try
        {
            while (hostQueue.Count > 0)
            {
                EnqueuedNetworkAction next = hostQueue.Dequeue();
                Host_ProcessAction(next.sender, next.action);
            }
        }
        finally
        {
            // The finally keeps an exception from leaving the guard set, which would stop all
            // later draining. Items still queued after such an exception wait for the next
            // enqueue.
            processingHostQueue = false;
        }
    }

    /// <summary>
    /// Keeps an existing actionID, so re-identifying an action does not change its ID. The type
    /// comes from the class map, and the action's current actionType is kept when its class is not
    /// mapped.
    /// </summary>
    public static void Identify(NetworkAction action)
    {
        if (string.IsNullOrEmpty(action.actionID))
            action.actionID = Guid.NewGuid().ToString();
        action.actionType = GetActionType(action.GetType(), action.actionType);
    }

    public static bool Host_ProcessAction(NetworkConnectionToClient sender, NetworkAction action)
    {
        // Resets the flags before processing; ProcessOnHost may clear ForwardToClients or set
        // ActionProcessed to change what is broadcast.
        Identify(action);
        action.isClient = false;
        action.ForwardToClients = true;
        action.ActionProcessed = false;
        bool success;
        try
        {
            success = action.ProcessOnHost(sender);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            success = false;
        }
        // An exception counts as failure. Only success broadcasts info, but the sender always gets
        // a response when it is non-null.
        if (success)
            Host_SendInfo(sender, action);
        sender?.Send(new ResponseMessage { actionID = action.actionID, success = success });
        return success;
    }

    public static void Host_SendInfo(NetworkConnectionToClient sender, NetworkAction action)
    {
        NetworkActionInfo info = action.GetInfo();
        // Nothing is sent when the action provides no info or has opted out of forwarding.
        if (info == null || !action.ForwardToClients)
            return;
        info.actionID = action.actionID;
        info.actionType = action.actionType;
        // A sender with a spawned identity serializes through the action; otherwise the info is
        // stamped with an empty name and 0.
        if (sender != null && sender.identity != null)
            action.SerializeForHost(sender);
        else
            info.SerializeForHost(string.Empty, 0);
        info.SerializeForClient(CurrentTick);
        // SendToAll includes the host client; appliedOnHost from ActionProcessed lets OnClientInfo
        // skip it there.
        NetworkServer.SendToAll(new InfoMessage { info = info, appliedOnHost = action.ActionProcessed });
    }

    /// <summary>
    /// Sends the info as given, without stamping or serializing; appliedOnHost stays false, so a
    /// host client processes it too.
    /// </summary>
    public static void Host_SendInfoTo(NetworkConnection connection, NetworkActionInfo info)
    {
        connection.Send(new InfoMessage { info = info });
    }

    public static void Host_RecordDelta(NetworkActionInfo delta)
    {
        if (delta != null)
            hostDeltas.Add(delta);
    }

    /// <summary>
    /// Each entry's machineId is zeroed first, so a failed entry is left at 0. A successful build
    /// gets the host's instance id and type written back, which ClientBuild_TryBuilding reads
    /// later. For example, if entry two of three has an unknown resId, the ids become x, 0, y and
    /// the method returns true.
    /// </summary>
    public static bool Host_Build(NetworkBuildInfo info)
    {
        MachineManager manager = MachineManager.Instance;
        if (manager == null || info.machines == null)
            return false;
        bool builtSomething = false;
        for (int i = 0; i < info.machines.Length; i++)
        {
            info.machines[i].machineId = 0;
            BuilderInfo definition = manager.GetDefinition(info.machines[i].resId);
            if (definition == null)
                continue;
            GenericMachineInstanceRef machine = manager.Build(definition, info.machines[i].yawRotation, info.machines[i].gridPosition, info.machines[i].machineSubTypeId, info.cheating);
            if (!machine.isValid)
                continue;
            info.machines[i].machineId = machine.instanceId;
            info.machines[i].machineType = machine.machineType;
            OnMachineBuilt(info, machine);
            builtSomething = true;
        }
        return builtSomething;
    }

    #endregion

    #region Builds

    /// <summary>
    /// Skips entries the host failed to build (id 0) and entries that already exist locally, so
    /// applying the same info twice builds nothing the second time. New machines take the host's
    /// machineId.
    /// </summary>
    public static bool ClientBuild_TryBuilding(NetworkBuildInfo info)
    {
        MachineManager manager = MachineManager.Instance;
        if (manager == null || info.machines == null)
            return false;
        bool builtSomething = false;
        foreach (NetworkBuildInfo.MachineData data in info.machines)
        {
            if (data.machineId == 0 || manager.TryGetMachineRef(data.machineId, out _))
                continue;
            BuilderInfo definition = manager.GetDefinition(data.resId);
            if (definition == null)
                continue;
            GenericMachineInstanceRef machine = definition.BuildGenericHelper(data.yawRotation, data.gridPosition, data.machineId, info.cheating, false, data.machineSubTypeId);
            if (!machine.isValid)
                continue;
            OnMachineBuilt(info, machine);
            builtSomething = true;
        }
        return builtSomething;
    }

    /// <summary>
    /// The recipe is applied in OnMachineBuilt, which recognises the BuildWithRecipeInfo subtype.
    /// </summary>
    public static bool ClientBuild_TryBuildingWithRecipe(BuildWithRecipeInfo info)
    {
        return ClientBuild_TryBuilding(info);
    }

    /// <summary>
    /// A recipe is set only on assemblers whose recipe GameData can resolve; HVC cable builds copy
    /// their end position into the grid info.
    /// </summary>
    static void OnMachineBuilt(NetworkBuildInfo info, GenericMachineInstanceRef machine)
    {
        if (info is BuildWithRecipeInfo withRecipe && machine.machineType == MachineTypeEnum.Assembler && GameData.instance != null)
        {
            SchematicsRecipeData recipe = GameData.instance.GetRecipe(withRecipe.recipe);
            if (recipe != null)
                machine.Get<AssemblerInstance>().SetRecipe(recipe);
        }
        if (info is HvcBuildInfo cable)
            machine.GetGridInfo().endPos = cable.endPos;
    }

    #endregion

    #region Lookup

    /// <summary>
    /// The first call asks each enum value for its class. If two values map to the same class, the
    /// later one in enum order wins.
    /// </summary>
    public static NetworkAction.NetworkActionType GetActionType(Type actionType, NetworkAction.NetworkActionType fallback)
    {
        if (actionTypes.Count == 0)
        {
            foreach (NetworkAction.NetworkActionType value in Enum.GetValues(typeof(NetworkAction.NetworkActionType)))
                actionTypes[value.GetActionType()] = value;
        }
        return actionTypes.TryGetValue(actionType, out NetworkAction.NetworkActionType found) ? found : fallback;
    }

    public static GenericMachineInstanceRef GetGenericMachineInstance(uint machineId)
    {
        if (MachineManager.Instance != null && MachineManager.Instance.TryGetMachineRef(machineId, out GenericMachineInstanceRef machine))
            return machine;
        return GenericMachineInstanceRef.Null;
    }

    /// <summary>
    /// A valid reference with instance id 0 is treated as local.
    /// </summary>
    public static bool IsLocalMachine(ref GenericMachineInstanceRef machine)
    {
        return machine.isValid && machine.instanceId == 0;
    }

    /// <summary>
    /// Groups slot changes by inventoryIndex and keeps their order within each group; indices 0, 1,
    /// 0 give {0: [a, c], 1: [b]}.
    /// </summary>
    public static MachineInventoryChange ConvertNetworkInventoryChangesToMachineInventoryChange(List<NetworkInventorySlot> slotChanges)
    {
        MachineInventoryChange result = new MachineInventoryChange();
        foreach (NetworkInventorySlot change in slotChanges)
        {
            if (!result.TryGetValue(change.inventoryIndex, out List<NetworkInventorySlot> slots))
                result[change.inventoryIndex] = slots = new List<NetworkInventorySlot>();
            slots.Add(change);
        }
        return result;
    }

    /// <summary>
    /// Looks only in NetworkServer.spawned, so players are found only where the server's spawned
    /// table is filled.
    /// </summary>
    public static NetworkedPlayer GetPlayer(uint netId)
    {
        return NetworkServer.spawned.TryGetValue(netId, out NetworkIdentity identity) ? identity.GetComponent<NetworkedPlayer>() : null;
    }

    /// <summary>
    /// Linear scan over every spawned identity; returns the first player whose playerID matches, or
    /// null.
    /// </summary>
    public static NetworkedPlayer GetPlayer(PlatformUserId playerID)
    {
        foreach (NetworkIdentity identity in NetworkServer.spawned.Values)
        {
            NetworkedPlayer player = identity.GetComponent<NetworkedPlayer>();
            if (player != null && player.playerID.Equals(playerID))
                return player;
        }
        return null;
    }

    /// <summary>
    /// Replaces any earlier visual for this netId. Pending callbacks run only when the player can
    /// be found, and they are removed before running so each one runs once.
    /// </summary>
    public static void RegisterPlayerVisual(uint netId, NetworkedThirdPerson visual)
    {
        playerVisuals[netId] = visual;
        NetworkedPlayer player = GetPlayer(netId);
        if (player == null || !pendingPlayerCallbacks.TryGetValue(netId, out List<Action<NetworkedPlayer>> callbacks))
            return;
        pendingPlayerCallbacks.Remove(netId);
        foreach (Action<NetworkedPlayer> callback in callbacks)
            callback(player);
    }

    /// <summary>
    /// Removes the entry only if this exact visual is registered, so a stale visual cannot remove a
    /// newer one.
    /// </summary>
    public static void DeregisterPlayerVisual(uint netId, NetworkedThirdPerson visual)
    {
        if (playerVisuals.TryGetValue(netId, out NetworkedThirdPerson registered) && registered == visual)
            playerVisuals.Remove(netId);
    }

    /// <summary>
    /// Runs the callback at once if the player exists; otherwise it waits until
    /// RegisterPlayerVisual for this netId finds the player.
    /// </summary>
    public static void CallWhenPlayerReady(uint netId, Action<NetworkedPlayer> callback)
    {
        NetworkedPlayer player = GetPlayer(netId);
        if (player != null)
        {
            callback(player);
            return;
        }
        if (!pendingPlayerCallbacks.TryGetValue(netId, out List<Action<NetworkedPlayer>> callbacks))
            pendingPlayerCallbacks[netId] = callbacks = new List<Action<NetworkedPlayer>>();
        callbacks.Add(callback);
    }

    public static string GetDisplayName(this NetworkConnectionToClient connection)
    {
        // Falls back to "Player" with no identity, and to "Player " plus the netId when no display
        // name is set.
        return connection.identity != null ? connection.identity.GetDisplayName() : "Player";
    }

    public static string GetDisplayName(this NetworkIdentity identity)
    {
        NetworkedPlayer player = identity.GetComponent<NetworkedPlayer>();
        if (player != null && player.display != null && !string.IsNullOrEmpty(player.display.displayNameRaw))
            return player.display.displayNameRaw;
        return "Player " + identity.netId;
    }

    /// <summary>
    /// Returns null when the connection has no identity or the identity has no NetworkedPlayer.
    /// </summary>
    public static ServerInventory Inventory(this NetworkConnectionToClient connection)
    {
        NetworkedPlayer player = connection.identity != null ? connection.identity.GetComponent<NetworkedPlayer>() : null;
        return player != null ? player.serverInventory : null;
    }

    /// <summary>
    /// Grants permission for any non-null identity paired with a valid machine reference.
    /// </summary>
    public static bool Server_HasPermissionsToInteractWith(this NetworkIdentity identity, GenericMachineInstanceRef machine)
    {
        return identity != null && machine.isValid;
    }

    #endregion
}
