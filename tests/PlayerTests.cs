/*
 * Checks the local player object and the parts attached to it inside a started session, with each
 * test starting and ending its own session. The tests cover projecting arm-camera points onto the
 * main camera, and the server inventory mirrored into the networked dictionary and applied slot by
 * slot on the client. They also cover a held stack moving between a machine slot and the
 * inventory, energy refill with its HUD meter, and the name tag and names toggle on third-person
 * displays.
 */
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
        NetworkedPlayer local = Session.Start();
        Player player = Player.instance;
        // Starting a session makes the Player under the local networked player the static
        // instance.
        Assert.Same(local.GetComponentInChildren<Player>(), player);
        Vector3 camera = player.cam.transform.position;
        Vector3 projected = player.ProjectPositionFromArmsToMainCamera(camera + new Vector3(1f, 0f, 10f));
        // The expected x offset is tan 30° / tan 20°, about 0.577 / 0.364 ≈ 1.586 for a one-unit
        // offset at depth 10. Depth stays at 10.
        Assert.Equal(Mathf.Tan(30f * Mathf.Deg2Rad) / Mathf.Tan(20f * Mathf.Deg2Rad), projected.x - camera.x, 4);
        Assert.Equal(10f, projected.z - camera.z, 4);
        Session.End();
    }

    [Fact]
    public void TheServerInventoryWritesItsSlotsToTheClientsCopyWhichAppliesThemByResource()
    {
        NetworkedPlayer local = Session.Start();
        PlayerToolTests.Give("add Iron_Ore 10; add Copper_Ore 5");
        // Removing 4 of resource 1's 10 leaves 6, and resource 2 keeps 5, so the sorted networked
        // copy reads (1, 6) and (2, 5). Clearing the inventory then empties that dictionary.
        local.serverInventory.TryRemoveResourceOrQuantity(1, 4);
        Assert.Equal(new[] { (1, 6), (2, 5) }, local.networkedInventory.Select(p => (p.Key, p.Value.quantity)).OrderBy(p => p));
        PlayerToolTests.Give("clear_inventory");
        Assert.Equal(0, local.networkedInventory.Count);

        PlayerInventory inventory = Player.instance.inventory;
        Assert.Empty(inventory.inventory);
        // A later slot for resource 1 replaces its 10 with 30. The slot for resource 3, applied
        // with true, does not appear among the diffs. A zero quantity then drops resource 1,
        // leaving only 2.
        inventory.SetFromNetwork(new NetworkInventorySlot(1, 10), false);
        inventory.SetFromNetwork(new NetworkInventorySlot(2, 5), false);
        inventory.SetFromNetwork(new NetworkInventorySlot(1, 30), false);
        inventory.SetFromNetwork(new NetworkInventorySlot(3, 4), true);
        Assert.Equal(new[] { (1, 30), (2, 5) }, inventory.ToNetworkDiffs().Select(s => (s.resID, s.quantity)));
        inventory.SetFromNetwork(new NetworkInventorySlot(1, 0), false);
        Assert.Equal(new[] { 2 }, inventory.inventory.Select(s => s.resID));
        Session.End();
    }

    [Fact]
    public void HeldStackTakesFromItsMachineSlotGivesOneToAnInventorySlotAndCancelsBack()
    {
        NetworkedPlayer local = Session.Start();
        GenericMachineInstanceRef machine = MachineTests.Build("Fuel Generator", 4);
        machine.GetInventory(0).TryAddResourceOrQuantity(4, 10, out _);
        local.serverInventory.TryAddResourceOrQuantity(4, 3, out _);
        MouseCursorBuffer hand = MouseCursorBuffer.instance;
        hand.InitStack(new NetworkInventorySlot(4, 4));
        hand.InitSlotAssociation(machine, 0, 0);

        // The hand starts with 4 and the machine slot with 10. After these two calls the hand
        // holds 6 and the machine 8, so the 2 extra came from the machine.
        hand.HandleCountChange(6, false);
        hand.TryAdjustStackCount(2);
        Assert.Equal(6, hand.count);
        Assert.Equal(8, machine.GetInventory(0).resources[0].amount);

        // A single transfer moves one from the hand into inventory slot 0: 6 becomes 5 held, and
        // the 3 already owned become 4.
        hand.TryTransferToMyInventorySlot(SlotTransferMode.Single, 0);
        Assert.Equal(5, hand.count);
        Assert.Equal(4, local.serverInventory.GetResourceAmount(4));

        // Cancelling returns the 5 still held to the machine slot: 8 + 5 = 13.
        hand.TryCancel();
        Assert.False(hand.isActive);
        Assert.Equal(13, machine.GetInventory(0).resources[0].amount);
        Session.End();
    }

    [Fact]
    public void EnergyRefillsOutsideBuildModeUpToTheBalancedMaximumAndTheHudMeterFlashesWhileItIsLow()
    {
        Session.Start();
        PlayerMeter meter = Player.instance.GetComponent<PlayerMeter>();
        Assert.Equal(100f, meter.maxAmount);
        Engine.Frame(0.02f);
        // Right after start the meter flashes danger, and the HUD bar mirrors the meter's
        // fillAmount.
        Assert.True(meter.ui.flashingDanger);
        Assert.Equal(meter.fillAmount, meter.ui.fillBar.fillAmount);

        meter.currentAmount = 50f;
        // No energy returns in build mode, so 50 holds across a frame.
        GameModeManager.SwitchActionMode(ActionMode.Build);
        Engine.Frame(0.02f);
        Assert.Equal(50f, meter.currentAmount);

        // Outside build mode one 0.02 s frame adds 0.1, which is 5 per second. At 50.2 of 100 the
        // bar reads 0.502 and no longer flashes.
        GameModeManager.SwitchActionMode(ActionMode.None);
        Engine.Frame(0.02f);
        Assert.Equal(50.1f, meter.currentAmount, 3);
        Engine.Frame(0.02f);
        Assert.False(meter.ui.flashingDanger);
        Assert.Equal(0.502f, meter.ui.fillBar.fillAmount, 3);

        // Refill stops at the maximum, so 99.99 plus a frame's 0.1 ends at exactly 100.
        meter.currentAmount = 99.99f;
        Engine.Frame(0.02f);
        Assert.Equal(100f, meter.currentAmount);
        Session.End();
    }

    [Fact]
    public void TheHostsNameTagReadsThePlatformUsersNameOnceItsSyncVarHookRuns()
    {
        NetworkedThirdPerson display = Session.Start().display;
        // The host tag is a colored Host label on one line and the platform user's name on the
        // next. The name must already be present after start, put there by the sync var's hook.
        Assert.Equal("<cspace=0.2em><color=#B3FF73>Host</color></cspace>\n" + Steamworks.SteamClient.Name, display.nameDisplay.text);
        Session.End();
    }

    [Fact]
    public void TheNamesSettingShowsOrHidesAPlayersNameAndTeamIcon()
    {
        Session.Start();
        NetworkedThirdPerson remote = Session.Join("Remote", out _).display;
        // The preference is saved first and restored at the end. Each value is applied by raising
        // the toggle event, which the remote display reacts to.
        int before = PlayerPrefsUtils.SafeGetInt(PlayerPrefsKeys.TOGGLE_PLAYER_NAMES);
        Engine.Frame(0.02f);
        foreach (bool shown in new[] { true, false })
        {
            PlayerPrefsUtils.TrySetInt(PlayerPrefsKeys.TOGGLE_PLAYER_NAMES, shown ? 1 : 0);
            EventSystem.current.NotifyListeners(EVENT.TogglePlayerNamesChanged, null);
            Assert.Equal(shown, remote.nameDisplay.gameObject.activeSelf);
            Assert.Equal(shown, remote.nameIcon.enabled);
        }
        PlayerPrefsUtils.TrySetInt(PlayerPrefsKeys.TOGGLE_PLAYER_NAMES, before);
        Session.End();
    }
}
