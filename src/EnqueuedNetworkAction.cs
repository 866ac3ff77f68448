/*
 * Holds a NetworkAction together with the Mirror client connection that sent it.
 */
using Mirror;

public class EnqueuedNetworkAction
{
    public NetworkConnectionToClient sender;
    public NetworkAction action;
}
