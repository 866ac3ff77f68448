/*
 * Equality comparer for PlayerAction keys. Two actions are equal when == holds, and the hash is
 * the action's integer value, so equal actions always share a hash.
 */
using System.Collections.Generic;

public struct EnumComparerPlayerAction : IEqualityComparer<PlayerAction>
{
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool Equals(PlayerAction x, PlayerAction y)
    {
        return x == y;
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetHashCode(PlayerAction obj)
    {
        return (int)obj;
    }
}
