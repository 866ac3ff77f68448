/*
 * Typed handle to a machine instance, made of its list, slot index and id. The list checks
 * validity against both index and id. Equality and hashing use all three fields and compare the
 * list by reference. Conversions to and from the generic handle carry the same triple.
 */
using System;

public struct MachineInstanceRef<T> : IMachineInstanceRef, IEquatable<MachineInstanceRef<T>> where T : struct, IMachineInstance<T>
{
    public ITypedMachineList<T> instListRef;
    public int instIndex;
    public uint instanceId;

    public MachineInstanceRef(ITypedMachineList<T> instListRef, int instIndex)
    {
        this.instListRef = instListRef;
        this.instIndex = instIndex;
        // Reads the id from whatever instance currently occupies the slot.
        ref T inst = ref instListRef.GetIndex(instIndex);
        instanceId = inst.GetCommonInfoRef(ref inst).myMachineId;
    }

    public MachineInstanceRef(ITypedMachineList<T> instListRef, int instIndex, uint instanceId)
    {
        this.instListRef = instListRef;
        this.instIndex = instIndex;
        this.instanceId = instanceId;
    }

    public bool isValid => instListRef != null && instListRef.VerifyIndex(instIndex, instanceId);

    public bool ShouldBreak => !isValid;

    /// <summary>
    /// Returns a ref into the list's storage without checking isValid.
    /// </summary>
    public ref T Get()
    {
        return ref instListRef.GetIndex(instIndex);
    }

    public GenericMachineInstanceRef GetGenericRef()
    {
        return new GenericMachineInstanceRef((IMachineList)instListRef, instIndex, instanceId);
    }

    public bool Equals(MachineInstanceRef<T> other)
    {
        return instListRef == other.instListRef && instIndex == other.instIndex && instanceId == other.instanceId;
    }

    public override bool Equals(object obj)
    {
        return obj is MachineInstanceRef<T> other && Equals(other);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(instListRef, instIndex, instanceId);
    }

    public static implicit operator GenericMachineInstanceRef(MachineInstanceRef<T> typedRef)
    {
        return typedRef.GetGenericRef();
    }

    public static explicit operator MachineInstanceRef<T>(GenericMachineInstanceRef genericRef)
    {
        // The cast throws InvalidCastException when the generic handle's list is not an
        // ITypedMachineList of T.
        return new MachineInstanceRef<T>((ITypedMachineList<T>)genericRef.instListRef, genericRef.instIndex, genericRef.instanceId);
    }
}
