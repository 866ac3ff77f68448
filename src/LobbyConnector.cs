using System;
using Steamworks.Data;
using UnityEngine;

public abstract class LobbyConnector : MonoBehaviour
{
	public Lobby? SteamLobby;

	public NewGameSettings newGame = new NewGameSettings();

	[Serializable]
	public class NewGameSettings
	{
		public bool cachedIsPublicLobby;
	}
}
