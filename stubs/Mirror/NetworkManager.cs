// Stand-in for Mirror.NetworkManager: starts and stops the in-process host or client, runs the authenticator beside it, adds the host's player and can restart the host on its next stop.
using UnityEngine;

namespace Mirror
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton { get; private set; }

        public string networkAddress = "localhost";

        public GameObject playerPrefab;

        public bool _startHostNextStop;

        public DiscordLobbyManager DiscordLobbyManager => GetComponent<DiscordLobbyManager>();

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
            NetworkClient.DisconnectLocalPlayer();
        }

        public void StopHost()
        {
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
                playerPrefab.SetActive(true);
                NetworkServer.AddPlayerForConnection((NetworkConnectionToClient)conn, playerPrefab);
            }
        }
    }
}
