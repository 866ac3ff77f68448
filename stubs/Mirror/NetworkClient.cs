// Stand-in for Mirror.NetworkClient: the in-process client; connects only to the server of this process, sends to its handlers and receives its broadcasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirror
{
    /// <summary>
    /// Only a client in the hosting process is ever connected; a client started with no local
    /// server is active but unconnected, so it sends and receives nothing.
    /// </summary>
    public static class NetworkClient
    {
        static readonly Dictionary<Type, Action<object>> handlers = new Dictionary<Type, Action<object>>();

        public static bool active { get; private set; }

        public static bool isConnected { get; private set; }

        public static bool isHostClient => isConnected && connection == NetworkServer.localConnection;

        public static NetworkConnection connection { get; private set; }

        public static NetworkIdentity localPlayer { get; private set; }

        public static Dictionary<uint, NetworkIdentity> spawned => NetworkServer.spawned;

        public static int localTimestamp => (int)NetworkTime.localTime;

        public static void RegisterHandler<T>(Action<T> handler, bool requireAuthentication = true)
        {
            handlers[typeof(T)] = message =>
            {
                if (!requireAuthentication || connection.isAuthenticated)
                {
                    handler((T)message);
                }
            };
        }

        /// <summary>
        /// A message reaches the server only when this process hosts it; otherwise it is dropped,
        /// where Mirror sends it through the transport.
        /// </summary>
        public static void Send<T>(T message, int channelId = Channels.Reliable)
        {
            if (isConnected && connection == NetworkServer.localConnection)
            {
                NetworkServer.Receive(NetworkServer.localConnection, message);
            }
        }

        public static void DisconnectLocalPlayer()
        {
            if (!active)
            {
                return;
            }
            foreach (NetworkIdentity identity in spawned.Values.ToArray())
            {
                foreach (NetworkBehaviour behaviour in identity.gameObject.GetComponentsInChildren<NetworkBehaviour>())
                {
                    if (behaviour.isOwned)
                    {
                        behaviour.OnStopAuthority();
                    }
                    behaviour.OnStopClient();
                }
            }
            active = false;
            isConnected = false;
            localPlayer = null;
            connection.isReady = false;
            connection.isAuthenticated = false;
            if (connection == NetworkServer.localConnection)
            {
                NetworkServer.Disconnect(NetworkServer.localConnection);
            }
        }

        internal static void Start(NetworkConnection startingConnection, bool connected)
        {
            active = true;
            isConnected = connected;
            connection = startingConnection;
        }

        internal static void StartObject(NetworkIdentity identity, NetworkBehaviour[] behaviours)
        {
            bool isLocal = identity.owner != null && identity.owner == connection && connection.identity == identity;
            if (isLocal)
            {
                localPlayer = identity;
            }
            foreach (NetworkBehaviour behaviour in behaviours)
            {
                behaviour.OnStartClient();
            }
            if (isLocal)
            {
                foreach (NetworkBehaviour behaviour in behaviours)
                {
                    behaviour.OnStartLocalPlayer();
                }
            }
        }

        internal static void Receive<T>(T message)
        {
            if (handlers.TryGetValue(typeof(T), out Action<object> handler))
            {
                handler(message);
            }
        }
    }
}
