using System;

[Serializable]
public class TunnelMode : TerrainManipulatorMode
{
    public override int numTargetVoxels => _currentDimensions.x * _currentDimensions.y * _currentDimensions.z;

    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Remove;

    public override void OnUse(bool isShooting, TerrainManipulator parentObj)
    {
    }

    public override void OnStopUsing()
    {
    }

    public override void OnTurnOff()
    {
    }

    public override void OnTurnOn()
    {
    }

    public override void Refresh(bool isUsing, bool isOn)
    {
    }
}
