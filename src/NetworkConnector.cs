/*
 * Holds network session state: a static instance set in Awake, static host and client flags,
 * connections by string key, a lobby visibility preference, display names by platform user and the
 * active lobby connector.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

public class NetworkConnector : MonoBehaviour
{
	public static NetworkConnector instance;

	public static bool isHost;

	public static bool wasHost;

	public static bool isClient;

	public Dictionary<string, NetworkConnection> playerTargets;

	public NetworkConnector.LobbyType playerLobbyPreference;

	public Dictionary<PlatformUserId, string> onlineDisplayNames;

	public LobbyConnector currentLobbyConnector;

	public void Awake()
	{
		// Each Awake overwrites instance, so the most recently awakened component is the one
		// reached through it.
		instance = this;
		currentLobbyConnector = Platform.mgr.CreateLobbyConnector();
	}

	public enum LobbyType
	{
		Private,
		InviteOnly,
		OpenToFriends
	}
}
