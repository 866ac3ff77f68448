// Stand-in for Steamworks.SteamClient: the Steam client is not present here.
namespace Steamworks
{
    public static class SteamClient
    {
    }
}
