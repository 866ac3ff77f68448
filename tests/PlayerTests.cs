using System;
using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void PlayerBecomesTheInstanceAndProjectsArmsPointsOntoTheMainCamera()
    {
        var go = new GameObject("Player");
        Player player = go.AddComponent<Player>();
        player.cam = new GameObject("Main Camera").AddComponent<Camera>();
        player.armsCam = new GameObject("Arms Camera").AddComponent<Camera>();
        player.armsCam.fieldOfView = 40f;
        try
        {
            Assert.Same(player, Player.instance);
            Vector3 projected = player.ProjectPositionFromArmsToMainCamera(new Vector3(1f, 0f, 10f));
            Assert.Equal(Mathf.Tan(30f * Mathf.Deg2Rad) / Mathf.Tan(20f * Mathf.Deg2Rad), projected.x, 4);
            Assert.Equal(10f, projected.z, 4);
        }
        finally
        {
            Player._instance = null;
            UnityEngine.Object.DestroyImmediate(player.cam.gameObject);
            UnityEngine.Object.DestroyImmediate(player.armsCam.gameObject);
            UnityEngine.Object.DestroyImmediate(go);
        }
    }

    [Fact]
    public void PlayerInventoryAppliesNetworkSlotsAndDictionaryChangesByResource()
    {
        var inventory = new PlayerInventory();
        inventory.SetFromNetwork(new NetworkInventorySlot(1, 10), false);
        inventory.SetFromNetwork(new NetworkInventorySlot(2, 5), false);
        inventory.SetFromNetwork(new NetworkInventorySlot(1, 30), false);
        inventory.SetFromNetwork(new NetworkInventorySlot(3, 4), true);
        Assert.Equal(new[] { (1, 30), (2, 5) }, inventory.ToNetworkDiffs().Select(s => (s.resID, s.quantity)));

        inventory.SetFromNetwork(new NetworkInventorySlot(1, 0), false);
        Assert.Equal(new[] { 2 }, inventory.inventory.Select(s => s.resID));

        var toolbar = new GameObject("Toolbar").AddComponent<ToolbarUI>();
        try
        {
            inventory.SetFromNetwork(SyncIDictionary<int, NetworkInventorySlot>.Operation.OP_ADD, 4, new NetworkInventorySlot(4, 2));
            inventory.SetFromNetwork(SyncIDictionary<int, NetworkInventorySlot>.Operation.OP_SET, 4, new NetworkInventorySlot(4, 9));
            inventory.SetFromNetwork(SyncIDictionary<int, NetworkInventorySlot>.Operation.OP_REMOVE, 2, new NetworkInventorySlot(2, 5));
            Assert.Equal(new[] { (4, 9) }, inventory.ToNetworkDiffs().Select(s => (s.resID, s.quantity)));
            Assert.Throws<ArgumentOutOfRangeException>(() => inventory.SetFromNetwork(SyncIDictionary<int, NetworkInventorySlot>.Operation.OP_REMOVE, 7, new NetworkInventorySlot(7, 1)));

            inventory.SetFromNetwork(SyncIDictionary<int, NetworkInventorySlot>.Operation.OP_CLEAR, 0, default);
            Assert.Empty(inventory.ToNetworkDiffs());
        }
        finally
        {
            ToolbarUI.instance = null;
            UnityEngine.Object.DestroyImmediate(toolbar.gameObject);
        }
    }

    [Fact]
    public void HeldStackTakesFromItsMachineSlotGivesOneToAnInventorySlotAndCancelsBack()
    {
        MachineManager manager = PowerTests.NewManager();
        var prefab = new GameObject("Fuel Visuals").AddComponent<PowerGeneratorVisuals>();
        prefab.gameObject.SetActive(false);
        var def = PowerTests.NewDef<PowerGeneratorDefinition>("fuel_generator");
        def.usesFuel = true;
        def.visualsPrefab = prefab;
        GenericMachineInstanceRef machine = manager.Build(def, 0, new Vector3Int(4, 0, 0));
        machine.GetInventory(0).TryAddResourceOrQuantity(4, 10, out _);
        var go = new GameObject("Player");
        NetworkedPlayer networked = go.AddComponent<NetworkedPlayer>();
        networked.serverInventory = new ServerInventory(networked);
        go.AddComponent<Player>().networkedPlayer = networked;
        networked.serverInventory.TryAddResourceOrQuantity(4, 3, out _);
        var hand = new MouseCursorBuffer();
        hand.InitStack(new NetworkInventorySlot(4, 4));
        hand.InitSlotAssociation(machine, 0, 0);
        try
        {
            hand.TryAdjustStackCount(2);
            Assert.Equal(6, hand.count);
            Assert.Equal(8, machine.GetInventory(0).resources[0].amount);

            hand.TryTransferToMyInventorySlot(SlotTransferMode.Single, 0);
            Assert.Equal(5, hand.count);
            Assert.Equal(4, networked.serverInventory.GetResourceAmount(4));

            hand.TryCancel();
            Assert.False(hand.isActive);
            Assert.Equal(13, machine.GetInventory(0).resources[0].amount);
        }
        finally
        {
            Player._instance = null;
            PowerTests.Clear(manager, prefab, go);
        }
    }

    [Fact]
    public void EnergyRefillsOutsideBuildModeUpToTheBalancedMaximum()
    {
        var meter = new GameObject("Meter").AddComponent<PlayerMeter>();
        Engine.Frame(0.02f);
        Assert.Equal(100f, meter.maxAmount);

        meter.currentAmount = 50f;
        GameModeManager.SwitchActionMode(ActionMode.Build);
        Engine.Frame(0.02f);
        Assert.Equal(50f, meter.currentAmount);

        GameModeManager.SwitchActionMode(ActionMode.None);
        Engine.Frame(0.02f);
        Assert.Equal(50.1f, meter.currentAmount, 3);

        meter.currentAmount = 99.99f;
        Engine.Frame(0.02f);
        Assert.Equal(100f, meter.currentAmount);
    }
}
