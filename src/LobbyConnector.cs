/*
 * Abstract base for creating a lobby, holding an optional Steam lobby and the settings for a new
 * game.
 */
using System;
using Steamworks.Data;
using UnityEngine;

public abstract class LobbyConnector : MonoBehaviour
{
	public Lobby? SteamLobby;

	public NewGameSettings newGame = new NewGameSettings();

	public abstract void CreateLobby();

	[Serializable]
	public class NewGameSettings
	{
		public bool cachedIsPublicLobby;
	}
}
