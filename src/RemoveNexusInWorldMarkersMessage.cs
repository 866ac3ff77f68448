/*
 * Mirror network message with no fields; receivers can react only to its arrival.
 */
using Mirror;

public struct RemoveNexusInWorldMarkersMessage : NetworkMessage
{
}
