using UnityEngine;
using Xunit;

public class ConveyorTests
{
    static MachineManager NewManager()
    {
        return new GameObject("Machines").AddComponent<MachineManager>();
    }

    static ConveyorDefinition NewBelt(string name = "conveyor_belt")
    {
        return new ConveyorDefinition { name = name, maxResource = 4, beltSpeed = 1f };
    }

    static MachineInstanceRef<ConveyorInstance> Build(MachineManager manager, ConveyorDefinition def, int x, int y, int z, int yaw = 0)
    {
        return (MachineInstanceRef<ConveyorInstance>)manager.Build(def, yaw, new Vector3Int(x, y, z));
    }

    static void Tick(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame(0.02f);
    }

    [Fact]
    public void ABeltCarriesAResourceForwardAtItsSpeedAndHandsItToTheNextBelt()
    {
        MachineManager manager = NewManager();
        ConveyorDefinition def = NewBelt();
        var first = Build(manager, def, 0, 0, 0);
        var second = Build(manager, def, 0, 0, 1);
        first.Get().TryAddResAtStart(new ResTransportData { resId = 1, pos = 0.1f });

        Tick(25);
        Assert.Equal(0.6f, first.Get().curResPositions[0].pos, 3);
        Tick(25);
        Assert.Equal(0, first.Get().curResCount);
        Assert.Equal(1, second.Get().curResCount);
        Assert.Equal(1, second.Get().curResPositions[0].resId);
        Assert.InRange(second.Get().curResPositions[0].pos, 0.05f, 0.2f);
        Tick(60);
        Assert.Equal(1f, second.Get().curResPositions[0].pos, 3);
        Object.DestroyImmediate(manager.gameObject);
    }

    [Fact]
    public void AResourceStopsWhereTheNextBeltLeavesItsSpacing()
    {
        MachineManager manager = NewManager();
        ConveyorDefinition def = NewBelt();
        var first = Build(manager, def, 0, 0, 0);
        var second = Build(manager, def, 0, 0, 1);
        second.Get().beltSpeed = 0f;
        second.Get().TryAddResAtStart(new ResTransportData { resId = 2, pos = 0.2f });
        first.Get().TryAddResAtStart(new ResTransportData { resId = 1, pos = 0.1f });

        Tick(60);

        Assert.Equal(1, first.Get().curResCount);
        Assert.Equal(1f + 0.2f - ConveyorMachineList.MIN_RESOURCE_SEPARATION, first.Get().curResPositions[0].pos, 3);
        Assert.Equal(0.2f, second.Get().curResPositions[0].pos, 3);
        Object.DestroyImmediate(manager.gameObject);
    }

    [Fact]
    public void ABeltTakesItsShapeFromTheBeltFeedingIt()
    {
        MachineManager manager = NewManager();
        ConveyorDefinition def = NewBelt();
        def.supportsUpAndDown = true;
        var belt = Build(manager, def, 0, 5, 1);
        var behind = Build(manager, def, 0, 5, 0);
        Tick(1);
        Assert.Equal(ConveyorInstance.BeltShape.Straight, belt.Get().beltShape);
        Assert.Equal(1f, belt.Get().myLength);

        manager.Erase(behind.GetGenericRef());
        var side = Build(manager, def, -1, 5, 1, 90);
        Tick(1);
        Assert.Equal(ConveyorInstance.BeltShape.Clockwise, belt.Get().beltShape);
        Assert.Equal(ConveyorInstance.BELT_CURVED_LENGTH, belt.Get().myLength);

        manager.Erase(side.GetGenericRef());
        var above = Build(manager, def, 0, 6, 0);
        Tick(1);
        Assert.Equal(ConveyorInstance.BeltShape.Up, belt.Get().beltShape);
        Assert.True(belt.Get().isRamp);

        manager.Erase(above.GetGenericRef());
        Build(manager, def, 0, 4, 0);
        Tick(1);
        Assert.Equal(ConveyorInstance.BeltShape.Down, belt.Get().beltShape);
        Assert.Equal(ConveyorInstance.BELT_RAMP_LENGTH, belt.Get().myLength);
        Object.DestroyImmediate(manager.gameObject);
    }

    [Fact]
    public void ReorderingPutsAFeederAfterTheBeltItFeeds()
    {
        MachineManager manager = NewManager();
        ConveyorDefinition def = NewBelt();
        var feeder = Build(manager, def, 0, 0, 0);
        var fed = Build(manager, def, 0, 0, 1);
        var list = (ConveyorMachineList)def.machineList;
        Assert.Equal(new[] { feeder.instIndex, fed.instIndex }, list.beltProcessOrder[..2]);

        list.ReorderBelts();

        Assert.Equal(new[] { fed.instIndex, feeder.instIndex }, list.beltProcessOrder[..2]);
        Object.DestroyImmediate(manager.gameObject);
    }

    [Fact]
    public void AHubGivesToItsOutputsInTurn()
    {
        MachineManager manager = NewManager();
        ConveyorDefinition belt = NewBelt();
        var hubDef = new ConveyorDefinition { name = "conveyor_hub", maxResource = 8, numOutput = 3, numStates = 3, myBeltNumberType = ConveyorDefinition.BeltNumber.Hub };
        Build(manager, belt, 10, 0, 11);
        Build(manager, belt, 11, 0, 10, 90);
        Build(manager, belt, 10, 0, 9, 180);
        var hub = Build(manager, hubDef, 10, 0, 10);
        var list = (ConveyorMachineList)hubDef.machineList;
        Tick(2);
        ref ConveyorInstance hubInst = ref hub.Get();
        hubInst.curResCount = 5;

        var outputs = new System.Collections.Generic.List<Vector3Int>();
        for (int i = 0; i < 4; i++)
        {
            list.ChooseNextOutput(ref hubInst, out ConveyorConnection output, out int next, 1f, 3);
            outputs.Add(output.voxel);
            hubInst.nextGiveIndex = next;
        }

        Assert.Equal(new[] { new Vector3Int(11, 0, 10), new Vector3Int(10, 0, 9), new Vector3Int(10, 0, 11), new Vector3Int(11, 0, 10) }, outputs);
        Object.DestroyImmediate(manager.gameObject);
    }

    [Fact]
    public void EveryNewHubTakesItsOwnSlotBelowTheHubRange()
    {
        MachineManager manager = NewManager();
        var hubDef = new ConveyorDefinition { name = "conveyor_hub", maxResource = 8, numOutput = 3, numStates = 3, myBeltNumberType = ConveyorDefinition.BeltNumber.Hub };
        var firstHub = Build(manager, hubDef, 20, 0, 0);
        var secondHub = Build(manager, hubDef, 24, 0, 0);
        var list = (ConveyorMachineList)hubDef.machineList;
        Tick(2);

        Assert.Equal(2, list.numActiveHubs);
        Assert.Equal(new[] { secondHub.instIndex, firstHub.instIndex }, list.hubsToProcess[list.firstHubIndex..]);
        manager.Erase(firstHub.GetGenericRef());
        Assert.Equal(new[] { secondHub.instIndex }, list.hubsToProcess[list.firstHubIndex..]);
        Object.DestroyImmediate(manager.gameObject);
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

        a.DisconnectEnd();
        Assert.False(a.hasEndConnection);
        Assert.False(b.hasEndConnection);
        Assert.True(a.hasStartConnection);
        Assert.False(new ConveyorInstance.BeltData().ConnectStart(a));
    }
}
