/*
 * Exercises the production terminal machine through the MachineTests game harness. Each test
 * builds a fuelled generator beside a terminal, then drives it with network actions, shell
 * commands, menu clicks and simulated frames. It then checks the terminal's callbacks, its
 * receivers, its menu and the static signal queue. Receivers, narrative data and HUD text are
 * static, so tests that queue signals reset them with ClearSignals before returning.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static MachineTests;

public class ProductionTerminalTests
{
    /// <summary>
    /// Builds a fuel generator at (9, 0, 10) with 5 of resource 4 in its fuel inventory, then the
    /// terminal one cell over at (10, 0, 10), so every test starts with a power source next to the
    /// terminal.
    /// </summary>
    static MachineInstanceRef<ProductionTerminalInstance> Terminal()
    {
        Build<PowerGeneratorInstance>("Fuel Generator", 9, 0, 10).Get().GetFuelInventory().TryAddResourceOrQuantity(4, 5, out _);
        return Build<ProductionTerminalInstance>("Production Terminal", 10, 0, 10);
    }

    /// <summary>
    /// Static receiver, narrative and HUD state would otherwise carry queued signals and indicators
    /// into later tests.
    /// </summary>
    static void ClearSignals()
    {
        MainReceiver.ClearReceivers();
        NarrativeData.main = new NarrativeData();
        HUDManager.main.hudText = null;
    }

    [Fact]
    public void TheTerminalChargesTowardItsTierAndSpawnsAReceiverThatQueuesSignalsAndBlinks()
    {
        using var game = new MachineTests.Game();
        var terminal = Terminal();
        CommandTerminal.Terminal.Shell.RunCommand("add Iron_Ingot 5");
        // The upgrade to unlock level 1 spends the five iron ingots added just before; the menu
        // test shows the tier staying at 0 without them.
        NetworkLibrary.NetworkAction(new UpgradeProductionTerminalAction { info = new UpgradeProductionTerminalInfo { machineId = terminal.instanceId, unlockLevel = 1 } });

        Engine.Frame(0.1f);
        Engine.Frame(0.1f);
        var callbacks = terminal.GetGenericRef().GetCommonInfo().myGameObject.GetComponent<ProductionTerminalCallbacks>();
        // The list keeps four receiver slots; at tier 1 only the first is filled, placed at (9,
        // 0.5, 10), half a unit above the generator's cell, and the other three stay null.
        Assert.Equal(4, callbacks.receivers.Count);
        MainReceiver receiver = callbacks.receivers[0];
        Assert.NotNull(receiver);
        Assert.Equal(new Vector3(9f, 0.5f, 10f), receiver.transform.position);
        Assert.All(callbacks.receivers.GetRange(1, 3), Assert.Null);
        // One second of 0.02 steps charges energy to exactly 1, and only the first unlock level's
        // toggle group is shown.
        Run(1f);
        Assert.Equal(1f, callbacks.cachedInstance.energy);
        Assert.Equal(1, callbacks.cachedInstance.myTierNum);
        Assert.True(callbacks.unlockLevelToggleObjects[0].group[0].activeSelf);
        Assert.False(callbacks.unlockLevelToggleObjects[1].group[0].activeSelf);
        Assert.True(receiver.showHoverDescriptor && receiver.interactable);

        // -1 means the queue is empty.
        Assert.Equal(-1, MainReceiver.DequeueSignal());
        // DequeueSignal later returns this entry's xpAmount, 5, and setsHasSignal makes the
        // narrative indicator read "Has Signal - 1"; the set name picks the "Receiver Yellow"
        // material while blinking.
        MainReceiver.QueueSignal(new NarrativeEntryData { xpAmount = 5, data = "signal", setsHasSignal = true, set = "Yellow" });
        receiver.Interact();
        Run(0.6f);
        Assert.True(receiver.currentlyBlinking);
        Assert.Equal("Receiver Yellow", receiver.GetComponentInChildren<MeshRenderer>().material.name);
        // After two more seconds the blink has ended and the material returns to "Receiver Off".
        Run(2f);
        Assert.False(receiver.currentlyBlinking);
        Assert.Equal("Receiver Off", receiver.GetComponentInChildren<MeshRenderer>().material.name);
        Assert.Equal(5, MainReceiver.DequeueSignal());
        Assert.Contains("Has Signal - 1", NarrativeData.main.narrativeIndicator.value);
        Assert.Equal(-1, MainReceiver.DequeueSignal());
        ClearSignals();
    }

    [Fact]
    public void TheTerminalsEnergyNeverPassesCapacityAndInteractingTogglesCharging()
    {
        using var game = new MachineTests.Game();
        var terminal = Terminal();
        // Capacity 49 with 45 stored: a second of charging would pass 49, so the assert shows
        // energy is clamped at capacity; the state set to 9 reads 7 after the run.
        terminal.Get().myDef.energyCapacity = 49f;
        terminal.Get().state = 9;
        terminal.Get().energy = 45f;

        Run(1f);
        var callbacks = terminal.GetGenericRef().GetCommonInfo().myGameObject.GetComponent<ProductionTerminalCallbacks>();
        Assert.Equal(49f, callbacks.cachedInstance.energy);
        Assert.Equal(7, callbacks.cachedInstance.state);

        // Interacting sets isActive; raising the capacity to 64 then shows charging resumes past
        // the old cap.
        callbacks.Interact();
        Assert.True(callbacks.cachedInstance.isActive);
        terminal.Get().myDef.energyCapacity = 64f;
        Run(1f);
        Assert.True(callbacks.cachedInstance.energy > 49f);
    }

    [Fact]
    public void TheTerminalsMenuOpensOnInteractingAndItsUpgradeButtonRepairsItOnceThePlayerHasTheResourcesThenCelebrates()
    {
        using var game = new MachineTests.Game();
        var terminal = Terminal();
        // Interacting at the terminal's own cell opens its menu.
        Interact(new Vector3(10f, 0f, 10f));
        var menu = Object.FindObjectOfType<ProductionTerminalMenu>();
        Assert.True(menu.IsOpen);
        Engine.Frame(0.1f);
        Assert.Equal("Repair Terminal", menu.mouseUpgradeButton.buttonStatusText.text);
        Assert.Equal("Iron Ingot x5", menu.upgradeResourceList.text);
        // Full insufficient-funds alpha with no ingots; clicking then leaves the tier at 0.
        Assert.Equal(1f, menu.mouseUpgradeButton.insufficientFundsCG.alpha);
        menu.mouseUpgradeButton.OnPointerClick(new PointerEventData());
        Assert.Equal(0, terminal.Get().myTierNum);

        CommandTerminal.Terminal.Shell.RunCommand("add Iron_Ingot 5");
        Engine.Frame(0.1f);
        Assert.True(menu.mouseUpgradeButton.canUpgrade);
        // With the ingots added, the click both upgrades to tier 1 and removes all of resource 3
        // from the player's inventory.
        menu.mouseUpgradeButton.OnPointerClick(new PointerEventData());
        Assert.Equal(1, terminal.Get().myTierNum);
        Assert.Equal(0, game.Player.serverInventory.GetResourceAmount(3));
        // The next frame shows the tier 1 celebration and the tier 2 upgrade text, with
        // canUpgradeStation false.
        Engine.Frame(0.1f);
        Assert.True(menu.celebration.gameObject.activeSelf);
        Assert.Equal("T1", menu.celebration.mainTitle.text);
        Assert.Equal("Assembler", menu.celebration.newTech.text);
        Assert.Equal("Upgrade Terminal T1 -> T2", menu.mouseUpgradeButton.buttonStatusText.text);
        Assert.False(menu.canUpgradeStation);
        menu.OnClose();
    }

    [Fact]
    public void AReceiverWithNothingQueuedOnlyReportsOnceASignalWasHadAndARiskySignalBlinksOrange()
    {
        using var game = new MachineTests.Game();
        var terminal = Terminal();
        // Running 0.2 seconds lets the terminal spawn its first receiver.
        Run(0.2f);
        MainReceiver receiver = terminal.GetGenericRef().GetCommonInfo().myGameObject.GetComponent<ProductionTerminalCallbacks>().receivers[0];
        // With nothing queued and no "Has Signal" indicator, interacting sets no HUD text; once
        // the indicator is set, the same interaction reports that no signals were detected.
        receiver.Interact();
        Assert.Null(HUDManager.main.hudText);
        NarrativeManager.main.SetIndicator("Has Signal - 1");
        receiver.Interact();
        Assert.Equal("No signals detected.", HUDManager.main.hudText);

        // A stored last signal is prefixed in parentheses to the next queued entry's data, giving
        // "(missed)\n\nrisk", and the "Orange" set selects the orange material; Peek shows the
        // entry is still queued.
        NarrativeData.main.lastSignalEntryData = new NarrativeEntryData { data = "missed" };
        MainReceiver.QueueSignal(new NarrativeEntryData { data = "risk", set = "Orange" });
        receiver.Interact();
        Run(0.6f);
        Assert.Equal("Receiver Orange", receiver.GetComponentInChildren<MeshRenderer>().material.name);
        Assert.Equal("(missed)\n\nrisk", MainReceiver.queuedEntries.Peek().data);
        ClearSignals();
    }
}
