// Stand-in for the FizzyFacepunch Steam transport: the network manager, transport and client handles the lobby code tears down.
using Mirror;

namespace FizzyFacepunch
{
    public static class FSteamworks
    {
        public static NetworkManager networkManager => NetworkManager.singleton;

        public static SteamConnection transport { get; } = new SteamConnection();

        public static SteamConnection client { get; } = new SteamConnection();
    }

    public class SteamConnection
    {
        public void Disconnect()
        {
            NetworkClient.DisconnectLocalPlayer();
        }
    }
}
