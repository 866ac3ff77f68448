using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void EnergyRefillsOutsideBuildModeUpToTheBalancedMaximum()
    {
        var meter = new GameObject("Meter").AddComponent<PlayerMeter>();
        Engine.Frame(0.02f);
        Assert.Equal(100f, meter.maxAmount);

        meter.currentAmount = 50f;
        GameController.buildMode = true;
        Engine.Frame(0.02f);
        Assert.Equal(50f, meter.currentAmount);

        GameController.buildMode = false;
        Engine.Frame(0.02f);
        Assert.Equal(50.1f, meter.currentAmount, 3);

        meter.currentAmount = 99.99f;
        Engine.Frame(0.02f);
        Assert.Equal(100f, meter.currentAmount);
    }
}
