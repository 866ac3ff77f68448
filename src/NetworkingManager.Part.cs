using Mirror;
using UnityEngine;

public partial class NetworkingManager
{
	public static NetworkingManager Singleton { get; } = new NetworkingManager();

	public bool IsConnecting;

	public bool IsComingBackFromDisconnect;

	public string lastDisconnectReason;

	public void PlayerDisconnect(string reason)
	{
		lastDisconnectReason = reason;
		Debug.Log("Disconnected: " + reason);
		NetworkLibrary.DisconnectFromServers();
		IsConnecting = false;
	}
}

public partial class NetworkingManager
{
	public System.Collections.Generic.Dictionary<string, NetworkedPlayer> PlayerCache
	{
		get
		{
			var cache = new System.Collections.Generic.Dictionary<string, NetworkedPlayer>();
			foreach (NetworkIdentity identity in NetworkServer.spawned.Values)
			{
				NetworkedPlayer player = identity.GetComponent<NetworkedPlayer>();
				if (player != null && player.display != null && !string.IsNullOrEmpty(player.display.displayNameRaw))
				{
					cache[player.display.displayNameRaw] = player;
				}
			}
			return cache;
		}
	}
}
