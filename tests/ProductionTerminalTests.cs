using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static PowerTests;

public class ProductionTerminalTests
{
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
    }

    static MainReceiver NewReceiverPrefab(out Material off, out Material yellow)
    {
        var receiver = new GameObject("Receiver").AddComponent<MainReceiver>();
        receiver.gameObject.SetActive(false);
        var light = Part<Light>(receiver, "Light");
        var renderer = Part<MeshRenderer>(receiver, "Lamp");
        off = new Material { name = "off" };
        yellow = new Material { name = "yellow" };
        Set(receiver, "lights", new[] { light });
        Set(receiver, "lightRenderer", renderer);
        Set(receiver, "lightOff", off);
        Set(receiver, "lightYellow", yellow);
        Set(receiver, "lightOrange", new Material { name = "orange" });
        Set(receiver, "blinkDelay", 0.5f);
        return receiver;
    }

    [Fact]
    public void TheTerminalChargesTowardItsTierAndSpawnsAReceiverThatQueuesSignalsAndBlinks()
    {
        MachineManager manager = NewManager();
        MainReceiver receiverPrefab = NewReceiverPrefab(out Material off, out Material yellow);
        var visuals = new GameObject("Terminal").AddComponent<MachineVisuals<ProductionTerminalInstance, ProductionTerminalDefinition>>();
        var callbacksPrefab = visuals.gameObject.AddComponent<ProductionTerminalCallbacks>();
        callbacksPrefab.prodTerminalConfig = new ProdTerminalConfig { myResourceReceiver = receiverPrefab.gameObject };
        callbacksPrefab.receivers = new List<MainReceiver>();
        var tierOne = new GameObject("Tier 1");
        var tierTwo = new GameObject("Tier 2");
        callbacksPrefab.unlockLevelToggleObjects = new List<ProductionTerminalCallbacks.GameObjectArray>
        {
            new ProductionTerminalCallbacks.GameObjectArray { group = new[] { tierOne } },
            new ProductionTerminalCallbacks.GameObjectArray { group = new[] { tierTwo } }
        };
        visuals.gameObject.SetActive(false);
        var def = NewDef<ProductionTerminalDefinition>("production_terminal");
        def.isPowered = true;
        def.visualsPrefab = visuals;
        manager.Build(NewDef<AxleDefinition>("axle"), 0, new Vector3Int(8, 0, 10));
        var terminal = (MachineInstanceRef<ProductionTerminalInstance>)manager.Build(def, 0, new Vector3Int(10, 0, 10));
        terminal.Get().state = 2;
        terminal.Get().energy = 3f;
        terminal.Get().gridInfo.isConnectedToGrid = true;
        terminal.Get().gridInfo.transientPowerRatio = 1f;

        Engine.Frame(0.1f);
        Engine.Frame(0.1f);
        var callbacks = (ProductionTerminalCallbacks)def.machineList.visualsList[terminal.instIndex].visuals.GetComponent<ProductionTerminalCallbacks>();
        Assert.Equal(4, callbacks.receivers.Count);
        MainReceiver receiver = callbacks.receivers[0];
        Assert.NotNull(receiver);
        Assert.Equal(new Vector3(9f, 0.5f, 10f), receiver.transform.position);
        Assert.All(callbacks.receivers.GetRange(1, 3), Assert.Null);
        Assert.Equal(3.5f, callbacks.cachedInstance.energy, 3);
        Run(1f);
        Assert.Equal(4f, callbacks.cachedInstance.energy);
        Assert.Equal(2, callbacks.cachedInstance.myTierNum);
        Assert.False(tierOne.activeSelf);
        Assert.True(tierTwo.activeSelf);
        Assert.True(receiver.interactable);

        Assert.Equal(-1, MainReceiver.DequeueSignal());
        var entry = new NarrativeEntryData { xpAmount = 5, data = "signal", setsHasSignal = true, set = "Yellow" };
        MainReceiver.QueueSignal(entry);
        receiver.Interact();
        Run(0.6f);
        Assert.True(receiver.currentlyBlinking);
        Assert.Same(yellow, receiver.GetComponentInChildren<MeshRenderer>().material);
        Run(2f);
        Assert.False(receiver.currentlyBlinking);
        Assert.Same(off, receiver.GetComponentInChildren<MeshRenderer>().material);
        Assert.Equal(5, MainReceiver.DequeueSignal());
        Assert.Contains("Has Signal - 1", NarrativeData.main.narrativeIndicator.value);
        Assert.Equal(-1, MainReceiver.DequeueSignal());

        MainReceiver.ClearReceivers();
        NarrativeData.main = new NarrativeData();
        Clear(manager, receiverPrefab, visuals, tierOne, tierTwo, receiver);
    }

    [Fact]
    public void TheTerminalsEnergyNeverPassesCapacityAndInteractingTogglesCharging()
    {
        var def = NewDef<ProductionTerminalDefinition>("production_terminal");
        def.energyCapacity = 49f;
        var callbacks = new GameObject("Terminal").AddComponent<ProductionTerminalCallbacks>();
        callbacks.unlockLevelToggleObjects = new List<ProductionTerminalCallbacks.GameObjectArray>();
        callbacks.receivers = new List<MainReceiver>();
        callbacks.cachedInstance = new ProductionTerminalInstance { _myDef = def, state = 9, energy = 45f };
        for (int i = 0; i < 10; i++)
        {
            Engine.Frame(0.1f);
            callbacks.UpdateTerminalState(ref callbacks.cachedInstance, out _);
        }
        Assert.Equal(49f, callbacks.cachedInstance.energy);
        Assert.Equal(7, callbacks.cachedInstance.state);

        callbacks.Interact();
        Assert.True(callbacks.cachedInstance.isActive);
        Clear(callbacks);
    }

    [Fact]
    public void AReceiverWithNothingQueuedOnlyReportsOnceASignalWasHadAndARiskySignalBlinksOrange()
    {
        MainReceiver receiver = NewReceiverPrefab(out Material off, out Material yellow);
        receiver.gameObject.SetActive(true);
        receiver.Interact();
        Assert.Null(HUDManager.main.hudText);
        NarrativeManager.main.SetIndicator("Has Signal - 1");
        receiver.Interact();
        Assert.Equal("No signals detected.", HUDManager.main.hudText);

        NarrativeData.main.lastSignalEntryData = new NarrativeEntryData { data = "missed" };
        MainReceiver.QueueSignal(new NarrativeEntryData { data = "risk", set = "Orange" });
        receiver.Interact();
        Run(0.6f);
        Assert.Equal("orange", receiver.GetComponentInChildren<MeshRenderer>().material.name);
        Assert.Equal("(missed)\n\nrisk", MainReceiver.queuedEntries.Peek().data);

        MainReceiver.ClearReceivers();
        NarrativeData.main = new NarrativeData();
        HUDManager.main.hudText = null;
        Clear(receiver);
    }
}
