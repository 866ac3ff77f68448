/*
 * Defines the base of every networked player action and the registry that maps each action kind to
 * its classes. Each NetworkActionType value carries a NetworkAttr naming one NetworkAction
 * subclass and one NetworkActionInfo subclass, and NetworkAttrHelper reads them back through
 * reflection. An action holds the request side and is checked and applied by ProcessOnHost; the
 * info returned by GetInfo is the payload that clients process. Actions are compared and hashed by
 * actionID alone, and EmptyNetworkAction supplies an action with no info.
 */
using Mirror;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public abstract partial class NetworkAction : IEquatable<NetworkAction>
{
    /// <summary>
    /// Every value must carry a NetworkAttr, because GetAttr returns null for a value without one
    /// and GetInfoType and GetActionType read from that result directly.
    /// </summary>
    public enum NetworkActionType
    {
        [NetworkAttr(typeof(SimpleBuildAction), typeof(SimpleBuildInfo))]
        BuildSimple,
        [NetworkAttr(typeof(ConveyorBuildAction), typeof(ConveyorBuildInfo))]
        BuildConveyor,
        [NetworkAttr(typeof(StairsBuildAction), typeof(StairsBuildInfo))]
        BuildStairs,
        [NetworkAttr(typeof(HVCBuildAction), typeof(HvcBuildInfo))]
        BuildHVC,
        [NetworkAttr(typeof(MassTransitBuildAction), typeof(MassTransitBuildInfo))]
        BuildMassTransit,
        [NetworkAttr(typeof(MassTransitChainBuildAction), typeof(MassTransitChainBuildInfo))]
        BuildMassTransitChain,
        [NetworkAttr(typeof(ResearchCoreBuildAction), typeof(ResearchCoreBuildInfo))]
        BuildResearchCore,
        [NetworkAttr(typeof(ExchangeMachineAction), typeof(ExchangeMachineInfo))]
        ExchangeWithMachine,
        [NetworkAttr(typeof(RotateMachineAction), typeof(RotateMachineInfo))]
        RotateMachine,
        [NetworkAttr(typeof(EraseMachineAction), typeof(EraseMachineInfo))]
        EraseMachine,
        [NetworkAttr(typeof(ChangeFilterAction), typeof(ChangeFilterInfo))]
        SetFilter,
        [NetworkAttr(typeof(HarvestPlantAction), typeof(HarvestPlantInfo))]
        HarvestPlant,
        [NetworkAttr(typeof(TakeAllAction), typeof(TakeAllInfo))]
        TakeAll,
        [NetworkAttr(typeof(HitDestructibleAction), typeof(HitDestructibleInfo))]
        HitDestructible,
        [NetworkAttr(typeof(HitVoxelAction), typeof(HitVoxelInfo))]
        HitVoxel,
        [NetworkAttr(typeof(RepairAction), typeof(RepairInfo))]
        RepairMachine,
        [NetworkAttr(typeof(CheatAction), typeof(CheatInfo))]
        Cheat,
        [NetworkAttr(typeof(CraftAction), typeof(CraftInfo))]
        Craft,
        [NetworkAttr(typeof(ActivatePowerAction), typeof(ActivatePowerInfo))]
        ActivatePower,
        [NetworkAttr(typeof(ScanAction), typeof(ScanInfo))]
        Scan,
        [NetworkAttr(typeof(UnlockTechAction), typeof(UnlockTechInfo))]
        ActivateTech,
        [NetworkAttr(typeof(DeactivateTechAction), typeof(DeactivateTechInfo))]
        DeactivateTech,
        /// <summary>
        /// MouseBuffer pairs its action with the shared EmptyNetworkInfo, whose ProcessOnClient
        /// does nothing.
        /// </summary>
        [NetworkAttr(typeof(ModifyMouseBufferAction), typeof(EmptyNetworkInfo))]
        MouseBuffer,
        [NetworkAttr(typeof(InteractAction), typeof(InteractInfo))]
        Interact,
        [NetworkAttr(typeof(ActivateMachineAction), typeof(ActivateMachineInfo))]
        ActivateMachine,
        [NetworkAttr(typeof(MOLEAction), typeof(MOLEActionInfo))]
        MOLE,
        [NetworkAttr(typeof(SortInventoryAction), typeof(SortInventoryInfo))]
        Sort,
        [NetworkAttr(typeof(TempConveyorAction), typeof(TempConveyorInfo))]
        TempConveyors,
        [NetworkAttr(typeof(UpgradeProductionTerminalAction), typeof(UpgradeProductionTerminalInfo))]
        UpgradeProductionTerminal,
        [NetworkAttr(typeof(UnlockDatabankEntryAction), typeof(UnlockDatabankEntryInfo))]
        Databank,
        [NetworkAttr(typeof(QuestStatusAction), typeof(QuestStatusInfo))]
        Quest,
        [NetworkAttr(typeof(ExplosiveBuildAction), typeof(ExplosiveBuildInfo))]
        BuildExplosive, 
        [NetworkAttr(typeof(ExplodeAction), typeof(ExplodeActionInfo))]
        Explode,
        [NetworkAttr(typeof(CompleteResourceGateAction), typeof(CompleteResourceGateInfo))]
        CompleteResourceGate,
        [NetworkAttr(typeof(CompleteRepairElevatorAction), typeof(CompleteRepairElevatorInfo))]
        CompleteRepairElevator,
        [NetworkAttr(typeof(CheatUpgradeAction), typeof(CheatUpgradeInfo))]
        CheatUpgrade,
        [NetworkAttr(typeof(MemoryTreeCoreBuildAction), typeof(MemoryTreeCoreBuildInfo))]
        MemoryTreeCoreBuild,
        [NetworkAttr(typeof(MainReceiverAction), typeof(MainReceiverInfo))]
        MainReceiver,
        [NetworkAttr(typeof(MemoryTreeCanBuildAction), typeof(MemoryTreeCanBuildInfo))]
        MemoryTreeCanBuild,
        [NetworkAttr(typeof(BuildWithRecipeAction), typeof(BuildWithRecipeInfo))]
        BuildWithRecipe,
        [NetworkAttr(typeof(MultiPlaceBuildAction), typeof(MultiPlaceBuildInfo))]
        MultiPlaceBuild,
        [NetworkAttr(typeof(SwapVariantAction), typeof(SwapVariantInfo))]
        SwapVariant,
        [NetworkAttr(typeof(ReplaceAction), typeof(ReplaceInfo))]
        Replace,
        [NetworkAttr(typeof(ResizeStorageLimitAction), typeof(ResizeStorageLimitInfo))]
        ResizeStorageLimit,
        [NetworkAttr(typeof(ShootAction), typeof(ShootInfo))]
        Shoot,
        [NetworkAttr(typeof(MultiplayerGameAction), typeof(MultiplayerGameInfo))]
        MultiplayerGame,
        [NetworkAttr(typeof(SetNexusTeamAction), typeof(SetNexusTeamInfo))]
        SetNexusTeam,
        [NetworkAttr(typeof(MultiplayerGameLootNexusAction), typeof(MultiplayerGameLootNexusInfo))]
        MultiplayerGameLootNexus,
        [NetworkAttr(typeof(AsteroidsAction), typeof(AsteroidsInfo))]
        Asteroids,
        [NetworkAttr(typeof(PingAction), typeof(PingInfo))]
        Ping,
    }

    /// <summary>
    /// An action's identity is this ID: Equals and GetHashCode read nothing else.
    /// </summary>
    public string actionID;
    public NetworkActionType actionType;
    /// <summary>
    /// These three change fields are marked NonSerialized, so serialization of this class leaves
    /// them out and they hold no value after deserialization unless set again.
    /// </summary>
    [NonSerialized]public Dictionary<uint, MachineInventoryChange> machineChanges;
    [NonSerialized] public MouseBufferChange mouseBufferChange;
    [NonSerialized] public List<NetworkInventorySlot> playerChanges;

    /// <summary>
    /// Validates and applies the action for the given sender. Subclasses return false to reject,
    /// for example ResizeStorageLimitAction when the player cannot afford the new limit.
    /// </summary>
    public abstract bool ProcessOnHost(NetworkConnectionToClient sender);

    /// <summary>
    /// Returns the paired payload. EmptyNetworkAction returns null here, and SerializeForHost calls
    /// into the result directly, so that method needs a non-null info.
    /// </summary>
    public abstract NetworkActionInfo GetInfo();

    /// <summary>
    /// The base Undo and ClientFake only log the action ID; subclasses override them to act.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void Undo()
    {
        Debug.LogFormatted("Trying to undo an unknown action {0}", actionID);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void ClientFake()
    {
        Debug.LogFormatted("Trying to faked an unknown action {0}", actionID);
    }

    /// <summary>
    /// The three change getters default to null; overrides such as ScanAction and
    /// RotateMachineAction return lists of negative slot deltas.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual List<NetworkInventorySlot> GetPlayerInventoryChanges() => null;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual MouseBufferChange GetMouseBufferChange() => null;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual Dictionary<uint, MachineInventoryChange> GetMachineInventoryChanges() => null;

    /// <summary>
    /// By default this only logs the host's verdict; QuestStatusAction calls it and then adds quest
    /// progress on success.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public virtual void HandleResponse(bool success)
    {
        Debug.LogFormatted("Host process response - {0} reported a {1}", actionID, (success ? "success" : "failure"));
    }

    // ==========================================================================

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SerializeForHost(NetworkConnectionToClient sender)
    {
        // Stamps the info with the sender's display name and the net ID of the connection's
        // identity; the connection must have an identity.
        GetInfo().SerializeForHost(
            sender.GetDisplayName(),
            sender.identity.netId);
    }

    // ==========================================================================

    #region Utils
    #region IEquatable
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool Equals(NetworkAction other)
    {
        // Null is never equal; the same reference is equal without reading actionID.
        if (ReferenceEquals(null, other))
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Two distinct objects with the same actionID count as equal, whatever their subclass or
        // action type.
        return actionID == other.actionID;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override int GetHashCode()
    {
        // Matches Equals, so equal actions hash alike; actionID must be set before hashing, since
        // calling GetHashCode on a null string throws.
        return actionID.GetHashCode();
    }
    #endregion

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        // GetType reports the runtime subclass, for example PingAction rather than NetworkAction.
        return $"NETWORK ACTION :: c: {GetType().Name}, a:{actionID}";
    }
    #endregion
}

public partial class NetworkAttr : Attribute
{
    /// <summary>
    /// The public fields and the wrapping properties refer to the same values, so setting either
    /// one is the same.
    /// </summary>
    public Type action;
    public Type info;

    public Type Action
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return action; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { action = value; }
    }

    public Type Info
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return info; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { info = value; }
    }
}

public static class NetworkAttrHelper
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Type GetInfoType(this NetworkAction.NetworkActionType t)
    {
        // Resolves the attribute on the enum member, then returns its info class; GetActionType
        // does the same for the action class.
        NetworkAttr attr = GetAttr(t);
        return attr.Info;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Type GetActionType(this NetworkAction.NetworkActionType t)
    {
        NetworkAttr attr = GetAttr(t);
        return attr.Action;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static NetworkAttr GetAttr(NetworkAction.NetworkActionType t)
    {
        // GetCustomAttribute returns null when the member has no NetworkAttr.
        return ForValue(t).GetCustomAttribute<NetworkAttr>();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static MemberInfo ForValue(NetworkAction.NetworkActionType t)
    {
        // Finds the enum's field by the value's name; for a number with no named member,
        // Enum.GetName returns null and GetField throws ArgumentNullException.
        return typeof(NetworkAction.NetworkActionType).GetField(Enum.GetName(typeof(NetworkAction.NetworkActionType), t));
    }
}

/// <summary>
/// A placeholder class to create a NetworkAction action that does nothing but process the undo
/// </summary>
public class EmptyNetworkAction : NetworkAction
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return null; // There is no other networked component - just the undo
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        return true; // There is no other networked component - just the undo
    }
}
