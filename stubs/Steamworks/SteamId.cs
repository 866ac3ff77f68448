// Stand-in for Steamworks.SteamId: a 64-bit Steam account or lobby id.
using System;

namespace Steamworks
{
    /// <summary>
    /// Lacks the implicit ulong conversions of the Facepunch.Steamworks type, so code here must use
    /// Value.
    /// </summary>
    public struct SteamId : IEquatable<SteamId>
    {
        public ulong Value;

        public bool Equals(SteamId other) => Value == other.Value;

        public override bool Equals(object obj) => obj is SteamId other && Equals(other);

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value.ToString();

        public static bool operator ==(SteamId a, SteamId b) => a.Value == b.Value;

        public static bool operator !=(SteamId a, SteamId b) => a.Value != b.Value;
    }
}
