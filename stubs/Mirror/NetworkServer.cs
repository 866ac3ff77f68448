// Stand-in for Mirror.NetworkServer: the in-process server; spawns objects, hands messages from the local client to its handlers, broadcasts to the local client and drops connections, destroying their players, when it stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    /// <summary>
    /// Remote connections never see traffic: messages to them are only stored in their received
    /// list, and only the local client is told of spawns.
    /// </summary>
    public static class NetworkServer
    {
        static readonly Dictionary<Type, Action<NetworkConnectionToClient, object>> handlers = new Dictionary<Type, Action<NetworkConnectionToClient, object>>();
        public static Dictionary<int, NetworkConnectionToClient> connections { get; } = new Dictionary<int, NetworkConnectionToClient>();
        static uint lastNetId;

        public static bool active { get; private set; }

        public static int localTimestamp => (int)NetworkTime.localTime;

        public static Dictionary<uint, NetworkIdentity> spawned { get; } = new Dictionary<uint, NetworkIdentity>();

        internal static NetworkConnectionToClient localConnection { get; private set; }

        public static void RegisterHandler<T>(Action<NetworkConnectionToClient, T> handler, bool requireAuthentication = true)
        {
            handlers[typeof(T)] = (conn, message) =>
            {
                if (!requireAuthentication || conn.isAuthenticated)
                {
                    handler(conn, (T)message);
                }
            };
        }

        public static void SendToAll<T>(T message, int channelId = Channels.Reliable)
        {
            foreach (NetworkConnectionToClient conn in new List<NetworkConnectionToClient>(connections.Values))
            {
                conn.Send(message, channelId);
            }
        }

        public static void SendToReady<T>(T message, int channelId = Channels.Reliable)
        {
            foreach (NetworkConnectionToClient conn in new List<NetworkConnectionToClient>(connections.Values))
            {
                if (conn.isReady)
                {
                    conn.Send(message, channelId);
                }
            }
        }

        public static bool AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            if (!active || conn.identity != null)
            {
                return false;
            }
            connections[conn.connectionId] = conn;
            conn.isReady = true;
            conn.identity = player.GetComponent<NetworkIdentity>() ?? player.AddComponent<NetworkIdentity>();
            Spawn(player, conn);
            return true;
        }

        public static void Spawn(GameObject obj, NetworkConnectionToClient ownerConnection = null)
        {
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
            // Spawning with no active server returns silently, where Mirror logs an error.
            if (!active || identity.netId != 0)
            {
                return;
            }
            identity.netId = ++lastNetId;
            identity.owner = ownerConnection;
            spawned[identity.netId] = identity;
            NetworkBehaviour[] behaviours = obj.GetComponentsInChildren<NetworkBehaviour>();
            foreach (NetworkBehaviour behaviour in behaviours)
            {
                behaviour.netIdentity = identity;
                identity.StartCoroutine(behaviour.RunSyncVarHooks());
                behaviour.OnStartServer();
            }
            // Only the local client starts the object; remote connections get no spawn message.
            if (NetworkClient.isConnected)
            {
                NetworkClient.StartObject(identity, behaviours);
            }
        }

        internal static void Listen()
        {
            active = true;
        }

        internal static void DisconnectRemoteClients()
        {
            foreach (NetworkConnectionToClient conn in new List<NetworkConnectionToClient>(connections.Values))
            {
                if (conn != localConnection)
                {
                    conn.isReady = false;
                    conn.isAuthenticated = false;
                    Disconnect(conn);
                }
            }
        }

        /// <summary>
        /// Shutdown leaves non-player spawned objects and registered handlers in place, where
        /// Mirror clears them.
        /// </summary>
        internal static void Shutdown()
        {
            DisconnectRemoteClients();
            if (localConnection != null)
            {
                Disconnect(localConnection);
            }
            active = false;
        }

        internal static NetworkConnectionToClient ConnectLocalClient()
        {
            localConnection = new NetworkConnectionToClient();
            connections[localConnection.connectionId] = localConnection;
            return localConnection;
        }

        internal static void Disconnect(NetworkConnectionToClient conn)
        {
            connections.Remove(conn.connectionId);
            if (conn == localConnection)
            {
                localConnection = null;
            }
            NetworkIdentity player = conn.identity;
            conn.identity = null;
            if (player != null && spawned.Remove(player.netId))
            {
                foreach (NetworkBehaviour behaviour in player.gameObject.GetComponentsInChildren<NetworkBehaviour>())
                {
                    behaviour.OnStopServer();
                }
                player.netId = 0;
                UnityEngine.Object.Destroy(player.gameObject);
            }
        }

        internal static void Receive<T>(NetworkConnectionToClient conn, T message)
        {
            if (handlers.TryGetValue(typeof(T), out Action<NetworkConnectionToClient, object> handler))
            {
                handler(conn, message);
            }
        }
    }
}
