// Stand-in for Mirror.NetworkConnection and NetworkConnectionToClient: a peer's player, ready and authenticated flags; Send reaches the in-process client.
namespace Mirror
{
    public abstract class NetworkConnection
    {
        static int lastConnectionId;

        public readonly int connectionId = lastConnectionId++;

        public NetworkIdentity identity { get; internal set; }

        public bool isReady { get; internal set; }

        public bool isAuthenticated { get; internal set; }

        public void Send<T>(T message, int channelId = Channels.Reliable)
        {
            if (this == NetworkServer.localConnection && NetworkClient.isConnected)
            {
                NetworkClient.Receive(message);
            }
        }
    }

    public class NetworkConnectionToClient : NetworkConnection
    {
    }
}
