/*
 * Value wrapper around a Steam id; default(PlatformUserId) carries the default SteamId, which
 * GenericPlatform hands out.
 */
using System.Runtime.CompilerServices;
using Steamworks;

public struct PlatformUserId
{
    public SteamId steamIdValue;

    public SteamId steamId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        readonly get => steamIdValue;
        set => steamIdValue = value;
    }

    public PlatformUserId(SteamId id)
    {
        steamIdValue = id;
    }
}
