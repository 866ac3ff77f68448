/*
 * Base for networked inventory actions, with abstract machine, mouse-buffer and player variants.
 * Each variant reports its target inventory and yields the slot changes it affects; the base falls
 * back to GetPlayerInventoryChanges. The host helpers record deltas through NetworkLibrary, and
 * build deltas are built before they are recorded. Host_EditInventory either checks or applies a
 * change to a player's server inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public abstract partial class NetworkAction
{
    public enum TargetInventory
    {
        None,
        Machine,
        MouseBuffer,
        Player
    }

    public enum ChangeType
    {
        Add,
        Remove
    }

    [Serializable]
    public abstract class MachineAction : NetworkAction
    {
        public uint machineId;
        public int machineInventoryNum;
        public ChangeType changeType;
        public List<NetworkInventorySlot> slotDeltas = new List<NetworkInventorySlot>();

        public override TargetInventory inventoryType => TargetInventory.Machine;

        /// <summary>
        /// Yields each delta with its quantity negated and tagged with the machine inventory
        /// number, so a delta of +3 comes out as -3.
        /// </summary>
        public override IEnumerable<NetworkInventorySlot> GetAffectedSlots()
        {
            foreach (NetworkInventorySlot delta in slotDeltas)
            {
                yield return new NetworkInventorySlot(delta.resID, -delta.quantity)
                {
                    slotIndex = delta.slotIndex,
                    inventoryIndex = machineInventoryNum
                };
            }
        }
    }

    [Serializable]
    public abstract class MouseBufferAction : NetworkAction
    {
        public MouseBufferChange buffer = new MouseBufferChange();
        public int deltaResults;
        public int transferResultantSlot = -1;
        public ChangeType changeType;

        public override TargetInventory inventoryType => TargetInventory.MouseBuffer;

        /// <summary>
        /// Yields exactly one slot, tagged inventory -1, whose index comes from
        /// transferResultantSlot (default -1).
        /// </summary>
        public override IEnumerable<NetworkInventorySlot> GetAffectedSlots()
        {
            yield return new NetworkInventorySlot(buffer.resID, buffer.deltaQuantity)
            {
                slotIndex = transferResultantSlot,
                inventoryIndex = -1
            };
        }
    }

    [Serializable]
    public abstract class PlayerSlotAction : NetworkAction
    {
        public List<NetworkInventorySlot> previousSlots = new List<NetworkInventorySlot>();
        public List<NetworkInventorySlot> resultSlots = new List<NetworkInventorySlot>();

        public override TargetInventory inventoryType => TargetInventory.Player;

        public override IEnumerable<NetworkInventorySlot> GetAffectedSlots()
        {
            return resultSlots;
        }

        /// <summary>
        /// Restores only entries from inventory 0. The list is padded with empty slots (resource
        /// -1, quantity 0) up to each index, so a slot at index 4 on a 2-entry list adds indices 2
        /// to 4 and then overwrites 4.
        /// </summary>
        public void PopulateInventory(List<NetworkInventorySlot> inventory)
        {
            foreach (NetworkInventorySlot slot in previousSlots.Where(s => s.inventoryIndex == 0))
            {
                while (inventory.Count <= slot.slotIndex)
                    inventory.Add(new NetworkInventorySlot(-1, 0) { slotIndex = inventory.Count });
                inventory[slot.slotIndex] = slot;
            }
        }
    }

    /// <summary>
    /// These flags are marked NonSerialized, so serializers that honour the attribute do not carry
    /// them.
    /// </summary>
    [NonSerialized]
    public bool isClient;

    [NonSerialized]
    public bool ForwardToClients = true;

    [NonSerialized]
    public bool ActionProcessed;

    public virtual TargetInventory inventoryType => TargetInventory.None;

    public virtual IEnumerable<NetworkInventorySlot> GetAffectedSlots()
    {
        return GetPlayerInventoryChanges() ?? Enumerable.Empty<NetworkInventorySlot>();
    }

    public void Host_AddDelta(NetworkActionInfo delta)
    {
        NetworkLibrary.Host_RecordDelta(delta);
    }

    /// <summary>
    /// Builds before recording, so the recorded delta follows an applied build.
    /// </summary>
    public void Host_AddDelta(NetworkBuildInfo delta)
    {
        NetworkLibrary.Host_Build(delta);
        NetworkLibrary.Host_RecordDelta(delta);
    }

    public void Host_AddDelta(bool changed)
    {
        if (changed)
            Host_AddDelta(GetInfo());
    }

    /// <summary>
    /// isHost is not read. An id is usable when it is non-negative and GameData knows it.
    /// </summary>
    public bool CanUseResourceId(bool isHost, int resId)
    {
        return resId >= 0 && GameData.instance != null && GameData.instance.TryGetResource(resId, out _);
    }

    /// <summary>
    /// Returns null for an unusable id or a zero change. Otherwise it targets the first slot
    /// holding the resource, or the list count when none does.
    /// </summary>
    public NetworkInventorySlot? ResourceCostChangeFromID(InventoryWrapper inventory, int resId, int deltaQuantity)
    {
        if (!CanUseResourceId(true, resId) || deltaQuantity == 0)
            return null;
        int index = inventory.inventory.FindIndex(s => s.resID == resId);
        return new NetworkInventorySlot(resId, deltaQuantity) { slotIndex = index >= 0 ? index : inventory.inventory.Count };
    }

    /// <summary>
    /// A negative quantity removes, or only peeks when actuallyTake is false. A positive quantity
    /// passes trivially as a check, and when applied succeeds only with no remainder. An unknown
    /// player or a missing inventory fails.
    /// </summary>
    public bool Host_EditInventory(PlatformUserId playerID, bool actuallyTake, NetworkInventorySlot change)
    {
        NetworkedPlayer player = NetworkLibrary.GetPlayer(playerID);
        if (player == null || player.serverInventory == null)
            return false;
        if (change.quantity < 0)
            return player.serverInventory.TryRemoveResourceOrQuantity(change.resID, -change.quantity, peekOnly: !actuallyTake);
        if (!actuallyTake)
            return true;
        player.serverInventory.TryAddResourceOrQuantity(change.resID, change.quantity, out int remainder);
        return remainder == 0;
    }
}
