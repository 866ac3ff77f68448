public partial class NetworkedPlayer
{
    public uint selectedLaserTarget;
    public uint selectedShieldTarget;
    public int shieldCount;

    /// <summary>
    /// NexusDefinition.SpawnPlayer compares this against each nexus's team to choose a spawn.
    /// </summary>
    public EMultiplayerTeam TeamAssignment;
    public bool inGame;
    public int currentGameId;
    /// <summary>
    /// Read by Resume; 0 means no nexus is recorded.
    /// </summary>
    public uint currentNexusId;

    public int MotherBrainsAdded;
    public int ConveyorsAdded;
    public int MachinesAdded;
    public int PlacingMachinesNearBase;
    public CarouselUIController CarouselUIController = new CarouselUIController();

    public struct TeleportRequestData
    {
        public enum ETeleportType
        {
            Machine
        }

        public ETeleportType TeleportType;
        public uint MachineNetId;
    }

    /// <summary>
    /// Runs on the server as a Command. It teleports only when the target is a nexus, the player's
    /// current nexus resolves to a nexus, and that source nexus can spend a teleport charge.
    /// Short-circuiting means the charge is spent only after both lookups succeed. The host's own
    /// player moves Player.instance, any other player moves its networked transform, and
    /// currentNexusInstance then holds a copy of the target.
    /// </summary>
    [Mirror.Command]
    public void SendTeleportRequest(TeleportRequestData request)
    {
        MachineManager machines = MachineManager.Instance;
        if (request.TeleportType != TeleportRequestData.ETeleportType.Machine
            || !machines.TryGetMachineRef(request.MachineNetId, out GenericMachineInstanceRef target) || target.machineType != MachineTypeEnum.Nexus
            || !machines.TryGetMachineRef(currentNexusInstance.commonInfo.myMachineId, out GenericMachineInstanceRef from) || from.machineType != MachineTypeEnum.Nexus
            || !from.Get<NexusInstance>().TryUseTeleportCharge())
            return;
        target.Get<NexusInstance>().GetSpawn(out UnityEngine.Vector3 position, out UnityEngine.Quaternion rotation);
        (isLocalPlayer && Player.instance != null ? Player.instance.transform : transform).SetPositionAndRotation(position, rotation);
        currentNexusInstance = target.Get<NexusInstance>();
    }

    /// <summary>
    /// TargetRpc: runs only on this player's owning client and queues the text as a HUD message.
    /// </summary>
    [Mirror.TargetRpc]
    public void TargetPermissionNotification(string message)
    {
        HUDMessageManager.QueueMessage(message);
    }

    /// <summary>
    /// ClientRpc: runs on every client and prefixes the sound name with "event:/".
    /// </summary>
    [Mirror.ClientRpc]
    public void RpcPlayNotificationSound(string sound)
    {
        AudioManager.instance.PlayOneShotpAtPos("event:/" + sound, default);
    }

    public int numPowerMachineCallouts = 4;
    /// <summary>
    /// Starts empty; CmdRequestOwnPowerInfoUpdate rebuilds it.
    /// </summary>
    public PowerNetwork[] receievedPowerNetworks = new PowerNetwork[0];
    /// <summary>
    /// -1 means this player holds no key; the request command sets it and the release command
    /// resets it.
    /// </summary>
    public int powerNetworkLookupKey = -1;
    public int streamedCallouts;

    [Mirror.Command]
    public void CmdRequestPowerNetworkLookupKey(int networkIndex)
    {
        powerNetworkLookupKey = networkIndex;
        // Stored on the shared NetworkLookup singleton, so it holds whichever network any player
        // requested last.
        NetworkLookup.singleton.referencedPowerNetwork = NetworkLookup.singleton.powerNetworkLookup.Get(networkIndex);
    }

    [Mirror.Command]
    public void CmdReleasePowerNetworkLookupKey()
    {
        // Resets only this player's key; referencedPowerNetwork keeps its value.
        powerNetworkLookupKey = -1;
    }

    [Mirror.Command]
    public void CmdRequestOwnPowerInfoUpdate()
    {
        System.Collections.Generic.List<PowerNetwork> networks = NetworkLookup.singleton.powerNetworkLookup.networks;
        // Builds fresh PowerNetwork objects filled through AssignInfoFrom, one per entry of the
        // lookup list and in the same order.
        receievedPowerNetworks = new PowerNetwork[networks.Count];
        for (int i = 0; i < networks.Count; i++)
        {
            receievedPowerNetworks[i] = new PowerNetwork();
            receievedPowerNetworks[i].AssignInfoFrom(networks[i]);
        }
    }

    [Mirror.Command]
    public void CmdStreamPowerNetworkStatistics(int numCallouts)
    {
        // Records the requested count only.
        streamedCallouts = numCallouts;
    }

    /// <summary>
    /// Uses the first upgrade whose Type matches. Does nothing when GameData or ProgressionManager
    /// is missing or no upgrade matches.
    /// </summary>
    public void SetUpgradeLevel(int upgradeType, float upgradeLevel)
    {
        UpgradeInfo upgrade = GameData.instance?.upgrades.AllContainedSOs.Find(u => u.Type == upgradeType);
        if (upgrade != null && ProgressionManager.Instance != null)
            ProgressionManager.Instance.SetUpgradeMaxLevelValue(upgrade, upgradeLevel);
    }

    /// <summary>
    /// Finds the unlock by its asset name. COMBINE_ADD adds to the current scan count and any other
    /// operation overwrites it: with 3 scans and amount 2 the count becomes 5 or 2.
    /// </summary>
    public void Host_EditScanner(PlatformUserId playerID, string objectName, int amount, OperationType operation)
    {
        Unlock unlock = GameData.instance?.unlocks.AllContainedSOs.Find(u => u.name == objectName);
        if (unlock == null || ProgressionManager.Instance == null)
            return;
        TechTreeState techTree = ProgressionManager.Instance.Data.TechTree;
        techTree.scansById[unlock.UniqueId] = operation == OperationType.COMBINE_ADD ? techTree.GetScans(unlock) + amount : amount;
    }

    public bool insideHomebase;
    public float jetBootEnergy;
    public NexusInstance currentNexusInstance;

    /// <summary>
    /// Changes inGame only when the Steam id matches this player's.
    /// </summary>
    public bool TrySetInGame(ulong steamId, bool isInGame)
    {
        if (playerID.steamId.Value != steamId)
            return false;
        inGame = isInGame;
        return true;
    }

    /// <summary>
    /// Succeeds only when the Steam id matches, a nexus id is recorded, and it resolves to a
    /// machine in a NexusInstance list; on failure existingNexus stays default.
    /// </summary>
    public bool Resume(ulong steamId, out NexusInstance existingNexus)
    {
        existingNexus = default;
        if (playerID.steamId.Value != steamId || currentNexusId == 0 || MachineManager.Instance == null
            || !MachineManager.Instance.TryGetMachineRef(currentNexusId, out GenericMachineInstanceRef machine) || !(machine.instListRef is ITypedMachineList<NexusInstance>))
            return false;
        existingNexus = machine.Get<NexusInstance>();
        currentNexusInstance = existingNexus;
        return true;
    }

    /// <summary>
    /// Fills the name from the local Steam user only when display exists and its name is empty.
    /// </summary>
    public void SetMyName()
    {
        if (display != null && string.IsNullOrEmpty(display.displayNameRaw))
            display.displayNameRaw = Steamworks.SteamClient.Name;
    }
}

public partial class NetworkedPlayer
{
    public UnityEngine.LineRenderer m_ScanLineRenderer;
    public UnityEngine.ParticleSystem m_ScanImpactClientFx;
    public UnityEngine.Color m_ScanFxColor = UnityEngine.Color.white;
    public float m_ScanImpactFxScale = 1f;
    public ScanImpact CachedScan;

    /// <summary>
    /// Returns false when no ProgressionManager exists.
    /// </summary>
    public bool Unlock_fragment(int asteroidUid, int asteroidIndex, string fragment)
    {
        return ProgressionManager.Instance != null && ProgressionManager.Instance.Data.TechTree.Unlock_fragment(asteroidUid, asteroidIndex, fragment);
    }
}
