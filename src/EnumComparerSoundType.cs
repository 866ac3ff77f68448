/*
 * Equality comparer for SoundType keys. Two sound types are equal when == holds, and the hash is
 * the type's integer value, so equal keys always hash alike.
 */
using System.Collections.Generic;

public struct EnumComparerSoundType : IEqualityComparer<SoundType>
{
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool Equals(SoundType x, SoundType y)
    {
        return x == y;
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetHashCode(SoundType obj)
    {
        return (int)obj;
    }
}
