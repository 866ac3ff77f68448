/*
 * Static wrapper over Mirror's NetworkManager singleton: Connect sets the address and starts a
 * client, returning early on a null or empty address, and LeaveRoom stops the client.
 */
using Mirror;

public static class TechTransport
{
	public static TechTransportScreen screen;

	public static bool runCallbacks = true;

	public static bool isPrivateLobby = true;

	public static void Connect(string address)
	{
		if (string.IsNullOrEmpty(address))
		{
			return;
		}
		NetworkManager.singleton.networkAddress = address;
		NetworkManager.singleton.StartClient();
	}

	public static void LeaveRoom()
	{
		NetworkManager.singleton.StopClient();
	}
}
