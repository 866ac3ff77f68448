// Stand-in for Mirror.NetworkManager: starts and stops the in-process host or client, runs the authenticator beside it, spawns a copy of the player prefab for each connection and can restart the host on its next stop.
using UnityEngine;

namespace Mirror
{
    /// <summary>
    /// Only host mode works: authentication runs synchronously inside StartClient, and a missing
    /// player prefab is skipped silently.
    /// </summary>
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton { get; private set; }

        public string networkAddress = "localhost";

        public GameObject playerPrefab;

        public bool _startHostNextStop;

        public LobbyManager DiscordLobbyManager => GetComponent<LobbyManager>();

        public virtual void Awake()
        {
            singleton = this;
        }

        public void StartHost()
        {
            if (!NetworkServer.active)
            {
                NetworkServer.Listen();
                GetComponent<NetworkAuthenticator>()?.OnStartServer();
                OnStartHost();
            }
            StartClient();
        }

        public void StartClient()
        {
            if (NetworkClient.active)
            {
                return;
            }
            NetworkAuthenticator authenticator = GetComponent<NetworkAuthenticator>();
            OnStartClient();
            // With no server in this process, networkAddress is never contacted and the client
            // gets an unconnected connection, where Mirror would connect through the transport.
            if (!NetworkServer.active)
            {
                NetworkClient.Start(new NetworkConnectionToClient(), false);
                authenticator?.OnStartClient();
                return;
            }
            NetworkConnectionToClient conn = NetworkServer.ConnectLocalClient();
            NetworkClient.Start(conn, true);
            authenticator?.OnStartClient();
            if (authenticator == null)
            {
                conn.isAuthenticated = true;
            }
            else
            {
                authenticator.OnServerAuthenticate(conn);
                authenticator.OnClientAuthenticate();
            }
            if (conn.isAuthenticated)
            {
                conn.isReady = true;
                OnServerAddPlayer(conn);
            }
        }

        public void StopClient()
        {
            if (NetworkClient.active)
            {
                OnStopClient();
            }
            NetworkClient.DisconnectLocalPlayer();
        }

        public void StopHost()
        {
            if (NetworkServer.active)
            {
                OnStopHost();
            }
            StopClient();
            NetworkServer.Shutdown();
            if (_startHostNextStop)
            {
                _startHostNextStop = false;
                StartHost();
            }
        }

        public void StopGameAtHost()
        {
            NetworkServer.DisconnectRemoteClients();
        }

        public void StopGameAtClient()
        {
            StopClient();
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn)
        {
            if (playerPrefab != null)
            {
                GameObject player = Instantiate(playerPrefab);
                player.SetActive(true);
                NetworkServer.AddPlayerForConnection((NetworkConnectionToClient)conn, player);
            }
        }

        public virtual void OnStartHost()
        {
        }

        public virtual void OnStopHost()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStopClient()
        {
        }
    }
}
