/*
 * Applies a rotation on each client. Plain Rotate turns the machine to targetYaw.
 * RotateVerticalBeltTop and FlipDirection go through HandleSpecialRotateBehavior, which looks the
 * machine up again and calls the matching manager method.
 */
using System;
using UnityEngine;

[Serializable]
public class RotateMachineInfo : NetworkActionInfo
{
    /// <summary>
    /// The explicit numbers fix each value's integer form.
    /// </summary>
    public enum SpecialBehavior
    {
        Rotate = 0,
        RotateVerticalBeltTop = 1,
        FlipDirection = 2
    }

    public uint machineID;
    public SpecialBehavior behaviorType;

    /// <summary>
    /// Read only for Rotate, where it is passed with Direction_6Way.None.
    /// </summary>
    public int targetYaw;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        MachineManager.Instance.FindReservedMachineWithInstanceID(
            machineID, out GenericMachineInstanceRef machine);

        if (behaviorType == SpecialBehavior.Rotate)
        {
            MachineManager.Instance.RotateMachineToDirection(machine, Direction_6Way.None, targetYaw);
        }
        else
        {
            HandleSpecialRotateBehavior();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void HandleSpecialRotateBehavior()
    {
        // Rotate has no case here, so calling this method with Rotate does nothing.
        switch(behaviorType)
        {
            case SpecialBehavior.RotateVerticalBeltTop:
                MachineManager.Instance.FindReservedMachineWithInstanceID(
                    machineID, out GenericMachineInstanceRef machine);
                MachineManager.Instance.RotateMachineVerticalBelt(machine);

                break;

            case SpecialBehavior.FlipDirection:
                MachineManager.Instance.FindReservedMachineWithInstanceID(
                    machineID, out GenericMachineInstanceRef machine2);
                MachineManager.Instance.FlipMachineDirection(machine2);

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
