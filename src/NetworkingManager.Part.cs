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

	public MultiplayerGameState _gameState = new MultiplayerGameState();
}
