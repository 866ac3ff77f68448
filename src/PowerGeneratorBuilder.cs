using FMODUnity;
using UnityEngine;
using UnityEngine.InputSystem;
using static ConveyorDefinition;

public class PowerGeneratorBuilder : MachineInstanceDefaultBuilder
{
    public PowerGeneratorDefinition myDef => _myDef as PowerGeneratorDefinition;

    public override void OnUpdate()
    {
        base.OnUpdate();

        // Ignore modifier (CTRL) has been pressed
        if (Keyboard.current.ctrlKey.isPressed)
            return;

        TryAlignAxlePort(ref placementPosition);
    }

    public bool ValidMachineToCheckAxlePortAlignmentWith(GenericMachineInstanceRef foundMachine, int currentExtension)
    {
        // Crank generators may also snap to other generators. Any generator can snap to power
        // consumers and gearboxes.
        return (myDef.isCrankDriven && foundMachine.IsPowerGenerator()) || foundMachine.IsInMachineGroups(MachineTypeGroup.PowerConsumers, MachineTypeGroup.Gearboxes);
    }

    // Align hologram placement with an axle port dependent on what is near it
    public void TryAlignAxlePort(ref Vector3 placementPosition)
    {
        AlignPosition(ref placementPosition, ref originalSnappedGridInfo, ref nearbyMachine);
    }

    public bool AlignPosition(ref Vector3 placementPosition, ref GridInfo gridInfo, ref GenericMachineInstanceRef targetMachine, bool closestPort = true)
    {
        // Early out if there is no valid machine nearby
        if (BuildController.nearbyMachine == GenericMachineInstanceRef.Null || !ValidMachineToCheckAxlePortAlignmentWith(BuildController.nearbyMachine, 0))
            return false;

        // Try to get the closest free connector port's index and position to the hologram rotation
        var connectionInfo = GetNearestAxlePosition(ref gridInfo, placementPosition, closestPort);
        if (connectionInfo == null)
            return false;

        // Current max extension = 0, Elbows excluded
        if (connectionInfo.groupType != AxlePortConnectionGroupType.Elbow)
        {
            // Which side of the hologram's grid-right axis the port faces. Combined with port
            // index parity, this picks the matching half.
            var left = !connectionInfo.localDirection.IsOnPositiveSideOfAxis(originalSnappedGridInfo.GridRightAxis());
            // Don't align unless we have 100% opposite halves of the same port
            if (!left && connectionInfo.portArrayIndex % 2 == 0 || left && connectionInfo.portArrayIndex % 2 != 0)
                return false;

            int length = connectionInfo.port.axlePortResource.length;

            // Unlike the port in the Axle Connector definition, it does not have +1 length added to it
            if (GetTransientGridInfoOrFallback(targetMachine).isAligned)
                length++;

            if (!CanAllowExtensionInCurrentConnection(length))
                return false;

            GetAxlePositionToAlignWithPortIndex(ref placementPosition, gridInfo, length, connectionInfo.portArrayIndex);
        }
        // Normal alignment
        else
        {
            // Elbow ports snap with no extension length.
            GetAxlePositionToAlignWithPortIndex(ref placementPosition, gridInfo, 0, connectionInfo.portArrayIndex);
        }

        return true;
    }

    public AxlePortConnection GetAxlePort(ref GridInfo targetGridInfo, Vector3 targetPosition, bool closestPort)
    {
        return GetNearestAxlePosition(ref targetGridInfo, targetPosition, closestPort);
    }
}
