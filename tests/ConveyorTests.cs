/*
 * Builds conveyor belts and hubs in a fresh MachineTests.Game and steps the engine in fixed 0.02
 * second frames. The tests then check how resources move along and between belts, how a belt's
 * shape follows the belt feeding it, and the order in which belts and hubs are processed. The last
 * test uses BeltData values alone, with no game.
 */
using UnityEngine;
using Xunit;

public class ConveyorTests
{
    /// <summary>
    /// The returned reference's Get gives the instance where the machine list stores it; the hub
    /// test binds it to a ref local.
    /// </summary>
    static MachineInstanceRef<ConveyorInstance> Build(string def, int x, int y, int z, int yaw = 0)
    {
        return MachineTests.Build<ConveyorInstance>(def, x, y, z, yaw);
    }

    /// <summary>
    /// Each frame is 0.02 seconds, so 25 frames are half a second; the expected positions below
    /// depend on this fixed step.
    /// </summary>
    static void Tick(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame(0.02f);
    }

    [Fact]
    public void ABeltCarriesAResourceForwardAtItsSpeedAndHandsItToTheNextBelt()
    {
        using var game = new MachineTests.Game();
        var first = Build("Conveyor", 0, 0, 0);
        var second = Build("Conveyor", 0, 0, 1);
        // The resource is expected to go from pos 0.1 to 0.6 in 25 frames, so a default belt moves
        // it 0.02 a frame.
        first.Get().TryAddResAtStart(new ResTransportData { resId = 1, pos = 0.1f });

        Tick(25);
        Assert.Equal(0.6f, first.Get().curResPositions[0].pos, 3);
        // Another half second carries it past the end of the first belt, so it is handed over and
        // lands near the start of the second belt rather than at 0.
        Tick(25);
        Assert.Equal(0, first.Get().curResCount);
        Assert.Equal(1, second.Get().curResCount);
        Assert.Equal(1, second.Get().curResPositions[0].resId);
        Assert.InRange(second.Get().curResPositions[0].pos, 0.05f, 0.2f);
        // The second belt has nothing after it, so 1.2 more seconds leave the resource held at pos
        // 1.
        Tick(60);
        Assert.Equal(1f, second.Get().curResPositions[0].pos, 3);
    }

    [Fact]
    public void ABeltBuiltAfterAHubMovesItsResourceOnceAFrame()
    {
        using var game = new MachineTests.Game();
        Build("Conveyor", 0, 0, 0);
        Build("Conveyor Hub", 10, 0, 10);
        var belt = Build("Conveyor", 20, 0, 0);
        // A hub built before this belt must not make it skip or repeat its update: half a second
        // still moves the resource from 0.1 to 0.6.
        belt.Get().TryAddResAtStart(new ResTransportData { resId = 1, pos = 0.1f });

        Tick(25);
        Assert.Equal(0.6f, belt.Get().curResPositions[0].pos, 3);
    }

    [Fact]
    public void ABuiltBeltsVisualsScrollItsSurfaceAtItsSpeed()
    {
        using var game = new MachineTests.Game();
        var belt = Build("Conveyor", 0, 0, 0);
        // Three frames make Time.fixedTime non-zero, so the scroll check cannot pass with
        // everything at zero.
        Tick(3);

        var visuals = belt.Get().myDef.machineList.visualsList[belt.instIndex];
        Assert.Same(belt.Get().myDef, visuals.definition);
        Assert.NotEqual(0f, Time.fixedTime);
        // The surface offset is the x translation of the first dynamic matrix, expected at minus
        // time times belt speed times the definition's scroll speed.
        Assert.Equal(-Time.fixedTime * belt.Get().beltSpeed * visuals.definition.myScrollSpeed, visuals.localDynamicMatrices[0].GetPosition().x, 3);
    }

    [Fact]
    public void AResourceStopsWhereTheNextBeltLeavesItsSpacing()
    {
        using var game = new MachineTests.Game();
        var first = Build("Conveyor", 0, 0, 0);
        var second = Build("Conveyor", 0, 0, 1);
        second.Get().beltSpeed = 0f;
        second.Get().TryAddResAtStart(new ResTransportData { resId = 2, pos = 0.2f });
        first.Get().TryAddResAtStart(new ResTransportData { resId = 1, pos = 0.1f });

        Tick(60);

        Assert.Equal(1, first.Get().curResCount);
        // The queued resource stops past its own belt's end: it is 1 + 0.2 −
        // MIN_RESOURCE_SEPARATION, the stopped blocker's pos less the spacing, counted on from the
        // next belt.
        Assert.Equal(1f + 0.2f - ConveyorMachineList.MIN_RESOURCE_SEPARATION, first.Get().curResPositions[0].pos, 3);
        Assert.Equal(0.2f, second.Get().curResPositions[0].pos, 3);
    }

    [Fact]
    public void ABeltTakesItsShapeFromTheBeltFeedingIt()
    {
        using var game = new MachineTests.Game();
        var belt = Build("Conveyor", 0, 5, 1);
        var behind = Build("Conveyor", 0, 5, 0);
        Tick(1);
        Assert.Equal(ConveyorInstance.BeltShape.Straight, belt.Get().beltShape);
        Assert.Equal(1f, belt.Get().myLength);

        // A feeder at x − 1 turned 90 degrees feeds from the side, giving a clockwise curve of
        // length BELT_CURVED_LENGTH; feeders one level up or down give Up and Down ramps.
        game.Machines.Erase(behind.GetGenericRef());
        var side = Build("Conveyor", -1, 5, 1, 90);
        Tick(1);
        Assert.Equal(ConveyorInstance.BeltShape.Clockwise, belt.Get().beltShape);
        Assert.Equal(ConveyorInstance.BELT_CURVED_LENGTH, belt.Get().myLength);

        game.Machines.Erase(side.GetGenericRef());
        var above = Build("Conveyor", 0, 6, 0);
        Tick(1);
        Assert.Equal(ConveyorInstance.BeltShape.Up, belt.Get().beltShape);
        Assert.True(belt.Get().isRamp);

        game.Machines.Erase(above.GetGenericRef());
        Build("Conveyor", 0, 4, 0);
        Tick(1);
        Assert.Equal(ConveyorInstance.BeltShape.Down, belt.Get().beltShape);
        Assert.Equal(ConveyorInstance.BELT_RAMP_LENGTH, belt.Get().myLength);
    }

    [Fact]
    public void ReorderingPutsAFeederAfterTheBeltItFeeds()
    {
        using var game = new MachineTests.Game();
        var feeder = Build("Conveyor", 0, 0, 0);
        var fed = Build("Conveyor", 0, 0, 1);
        var list = (ConveyorMachineList)feeder.Get().myDef.machineList;
        // Belts start in build order; reordering puts the fed belt before its feeder. Only the
        // first two entries are compared.
        Assert.Equal(new[] { feeder.instIndex, fed.instIndex }, list.beltProcessOrder[..2]);

        list.ReorderBelts();

        Assert.Equal(new[] { fed.instIndex, feeder.instIndex }, list.beltProcessOrder[..2]);
    }

    [Fact]
    public void AHubGivesToItsOutputsInTurn()
    {
        using var game = new MachineTests.Game();
        Build("Conveyor", 10, 0, 11);
        Build("Conveyor", 11, 0, 10, 90);
        Build("Conveyor", 10, 0, 9, 180);
        var hub = Build("Conveyor Hub", 10, 0, 10);
        var list = (ConveyorMachineList)hub.Get().myDef.machineList;
        Tick(2);
        // With a ref local, the count set next and the give index written in the loop land on the
        // stored hub; a count of 5 gives it something to hand out.
        ref ConveyorInstance hubInst = ref hub.Get();
        hubInst.curResCount = 5;

        var outputs = new System.Collections.Generic.List<Vector3Int>();
        for (int i = 0; i < 4; i++)
        {
            // Writing next back makes each call start after the last output chosen: the calls go
            // +x, −z, +z, then wrap to +x.
            list.ChooseNextOutput(ref hubInst, out ConveyorConnection output, out int next, 1f, 3);
            outputs.Add(output.voxel);
            hubInst.nextGiveIndex = next;
        }

        Assert.Equal(new[] { new Vector3Int(11, 0, 10), new Vector3Int(10, 0, 9), new Vector3Int(10, 0, 11), new Vector3Int(11, 0, 10) }, outputs);
    }

    [Fact]
    public void EveryNewHubTakesItsOwnSlotBelowTheHubRange()
    {
        using var game = new MachineTests.Game();
        var firstHub = Build("Conveyor Hub", 20, 0, 0);
        var secondHub = Build("Conveyor Hub", 24, 0, 0);
        var list = (ConveyorMachineList)firstHub.Get().myDef.machineList;
        Tick(2);

        // Each new hub takes the slot just below firstHubIndex, so the later hub is listed first;
        // erasing a hub drops only its entry.
        Assert.Equal(2, list.numActiveHubs);
        Assert.Equal(new[] { secondHub.instIndex, firstHub.instIndex }, list.hubsToProcess[list.firstHubIndex..]);
        game.Machines.Erase(firstHub.GetGenericRef());
        Assert.Equal(new[] { secondHub.instIndex }, list.hubsToProcess[list.firstHubIndex..]);
    }

    [Fact]
    public void ConnectingAndDisconnectingBeltEndsLeavesBothSidesConsistent()
    {
        var a = new ConveyorInstance.BeltData { canConnectStart = true, canConnectEnd = true };
        var b = new ConveyorInstance.BeltData { canConnectStart = true, canConnectEnd = true };
        var c = new ConveyorInstance.BeltData { canConnectStart = true, canConnectEnd = true };

        Assert.True(a.ConnectEnd(b));
        Assert.True(c.ConnectStart(a));
        Assert.Same(b, a.endConnectionOtherData);
        Assert.Same(c, a.startConnectionOtherData);

        // Disconnecting a's end leaves its start link as it was; a fresh BeltData, whose
        // canConnect flags are false, is refused when linking to a.
        a.DisconnectEnd();
        Assert.False(a.hasEndConnection);
        Assert.False(b.hasEndConnection);
        Assert.True(a.hasStartConnection);
        Assert.False(new ConveyorInstance.BeltData().ConnectStart(a));
    }
}
