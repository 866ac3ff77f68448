using System;

[Serializable]
public struct PowerInfo
{
    public static float processingDelay;

    public bool requiresPower;
    public bool hasValidPower;
    public float kinePowerDelta;
    public MachineInstanceStatus machineInstanceStat;
}
