/*
 * A Mirror authenticator with a one-message handshake. The client sends a request when
 * authenticating; the server answers every request with a response and accepts the connection
 * without reading the uid. The client accepts on any response.
 */
using Mirror;

public partial class FakeNetworkAuthenticator : NetworkAuthenticator
{
    public struct AuthRequestMessage : NetworkMessage
    {
        public string uid;
    }

    public override void OnStartServer()
    {
        // false lets the handler run for connections that are not yet authenticated, which is
        // where the request comes from.
        NetworkServer.RegisterHandler<AuthRequestMessage>(OnAuthRequestMessage, false);
    }

    public override void OnServerAuthenticate(NetworkConnection conn)
    {
    }

    public void OnAuthRequestMessage(NetworkConnection conn, AuthRequestMessage msg)
    {
        conn.Send(new AuthResponseMessage());
        ServerAccept(conn);
    }

    public override void OnStartClient()
    {
        NetworkClient.RegisterHandler<AuthResponseMessage>(OnAuthResponseMessage, false);
    }

    public override void OnClientAuthenticate()
    {
        NetworkClient.Send(new AuthRequestMessage());
    }

    public void OnAuthResponseMessage(AuthResponseMessage msg)
    {
        ClientAccept();
    }
}
