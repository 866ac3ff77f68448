/*
 * Contract for streamed machines that exposes their rig GameObject and the
 * GenericMachineInstanceRef they stand for.
 */
using UnityEngine;

public interface IStreamedMachineInstance
{
    GameObject rigObject { get; }

    GenericMachineInstanceRef instanceRef { get; }
}
