using System;
using UnityEngine;

[Serializable]
public class RotateMachineInfo : NetworkActionInfo
{
    public enum SpecialBehavior
    {
        Rotate = 0,
        RotateVerticalBeltTop = 1,
        FlipDirection = 2
    }

    public uint machineID;
    public SpecialBehavior behaviorType;

    public int targetYaw;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        GameManager.Grid.FindReservedMachineWithInstanceID(
            machineID, out Machine machine);

        if (behaviorType == SpecialBehavior.Rotate)
        {
            GameManager.Building.RotateMachineToDirection(machine, Direction.None, targetYaw);
        }
        else
        {
            HandleSpecialRotateBehavior();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void HandleSpecialRotateBehavior()
    {
        switch(behaviorType)
        {
            case SpecialBehavior.RotateVerticalBeltTop:
                GameManager.Grid.FindReservedMachineWithInstanceID(
                    machineID, out Machine machine);
                GameManager.Building.RotateMachineVerticalBelt(machine);

                break;

            case SpecialBehavior.FlipDirection:
                GameManager.Grid.FindReservedMachineWithInstanceID(
                    machineID, out Machine machine2);
                GameManager.Building.FlipMachineDirection(machine2);

                break;
        }

        return;
    }

    #region Utils
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return $"{base.ToString()} :: ID:{machineID}, YAW: {targetYaw}";
    }
    #endregion
}
