/*
 * An empty Mirror message type nested in the authenticator.
 */
using Mirror;

public partial class FakeNetworkAuthenticator
{
    public struct AuthResponseMessage : NetworkMessage
    {
    }
}
