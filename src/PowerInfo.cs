/*
 * Serializable per-machine power state; processingDelay is static, so every instance shares one
 * value.
 */
using System;

[Serializable]
public struct PowerInfo
{
    public static float processingDelay;

    public bool requiresPower;
    public bool hasValidPower;
    public float kinePowerDelta;
    public float rawPowerProduction;
    public float torqueDemand;
    public MachineInstanceStatus machineInstanceStat;
}
