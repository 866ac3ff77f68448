// Stand-in for Mirror.NetworkAuthenticator: the hooks the network manager runs when the server and client start, and the accept calls that mark a connection authenticated.
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkAuthenticator : MonoBehaviour
    {
        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public abstract void OnServerAuthenticate(NetworkConnection conn);

        public abstract void OnClientAuthenticate();

        protected void ServerAccept(NetworkConnection conn)
        {
            conn.isAuthenticated = true;
        }

        protected void ClientAccept()
        {
            NetworkClient.connection.isAuthenticated = true;
        }
    }
}
