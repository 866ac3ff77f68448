// Stand-in for Mirror.NetworkConnection and NetworkConnectionToClient: a peer's player, ready and authenticated flags; Send reaches the in-process client, or is kept as received by another player's game.
using System.Collections.Generic;

namespace Mirror
{
    public abstract class NetworkConnection
    {
        static int lastConnectionId;

        public readonly int connectionId = lastConnectionId++;

        public readonly List<object> received = new List<object>();

        public NetworkIdentity identity { get; internal set; }

        public bool isReady { get; internal set; }

        public bool isAuthenticated { get; internal set; }

        public void Send<T>(T message, int channelId = Channels.Reliable)
        {
            if (this != NetworkServer.localConnection)
            {
                received.Add(message);
            }
            else if (NetworkClient.isConnected)
            {
                NetworkClient.Receive(message);
            }
        }
    }

    public class NetworkConnectionToClient : NetworkConnection
    {
    }
}
