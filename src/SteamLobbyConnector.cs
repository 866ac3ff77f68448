/*
 * Connects Steam lobbies to the game's Mirror networking and lobby UI. Start subscribes these
 * handlers to Steam events. A join request goes through JoinLobby, which starts a Mirror client
 * and joins the Steam lobby. Once Steam reports the lobby entered, the entry handler connects
 * TechTransport using lobby data stored under the local user's id. For hosting, CreateLobby asks
 * Steam for a lobby, and SteamMatchmaking_OnLobbyCreated starts the host and writes the lobby keys
 * that other methods read back.
 */
using FizzyFacepunch;
using Mirror;
using Mirror.Discovery;
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using Steamworks.Data;
using UnityEngine;

using Debug = UnityEngine.Debug;
using NetworkManager = Mirror.NetworkManager;

public class SteamLobbyConnector : LobbyConnector {

	public SteamId hostSteamID;
	/// <summary>
	/// This lobby is treated as the current game. It is set on entry only while previousLobby is
	/// null, cleared on join requests and on leaving, and used to mark the current game in the
	/// friends list.
	/// </summary>
	public Lobby? joinedLobby = null;
	public Lobby? previousLobby = null;


	public FriendsMenu lastFriendsMenu;


	public void Awake() {
		
	}

	public void SteamFriends_OnGameLobbyJoinRequested(Lobby lobby, SteamId steamID) {
		print("SteamFriends_OnGameLobbyJoinRequested");

		joinedLobby = null;


		JoinLobby(new PlatformLobby {
			isFromSteam = true,
			lobby = lobby
		});
	}

	public void SteamFriends_OnGameRichPresenceJoinRequested(Friend friend, string data) {
		joinedLobby = null;

		// A rich presence join carries a friend but no lobby, so JoinLobby only starts the client
		// and sets the status, leaving SteamLobby null.
		JoinLobby(new PlatformLobby {
			isFromSteam = false,
			friend = friend
		});
	}

	public void SteamMatchmaking_OnLobbyDataChanged(Lobby obj) {
		if(joinedLobby != null) {
			if (obj.Id == joinedLobby.Value.Id) {

				// Copies the lobby's PVBoolean1 value to the game server key of the same name;
				// First throws if the lobby data lacks that key.
				SteamGameServer.SetKeyValue("PVBoolean1",
					joinedLobby.Value.Data.First(
						(pair) => pair.Key == "PVBoolean1"
					).Value
				);

			}
		}
	}

	public void SteamNetworkingSockets_OnConnectionStatusChanged(Steamworks.Data.Connection conn, Steamworks.Data.ConnectionInfo info) {
		print("SteamNetworkingSockets_OnConnectionStatusChanged");
	}

	public void SteamMatchmaking_OnLobbyEntered(Lobby obj) {
		print("SteamMatchmaking_OnLobbyEntered");
		SteamLobby = obj;
		// Entering a lobby other than the remembered one leaves the current transport room first.
		if(previousLobby != null) {
			if(SteamLobby.Value.Id != previousLobby.Value.Id) {
				TechTransport.LeaveRoom();
			}
		}
		if(previousLobby == null) {
			joinedLobby = SteamLobby.Value;
		}
		// The connect target is the lobby data entry keyed by the local user's Steam id string.
		TechTransport.Connect(
			SteamLobby.Value.GetData(SteamPlatform.instance.ClientIdToString())
		);
	}

	public void SteamMatchmaking_OnLobbyMemberJoined(Lobby lobby, Friend friend) {
		print("SteamMatchmaking_OnLobbyMemberJoined");
		// When the new member is the local user, this client has joined someone else's lobby: the
		// owner becomes the host and the local player is marked as not hosting. Other arrivals
		// refresh the friends menu only while it shows friends.
		if (friend.IsMe) {
			hostSteamID = lobby.Owner.Id;
			Game.main_player.isHost = false;
			print("JOINED");
		} else {
			if(lastFriendsMenu != null) {
				if(lastFriendsMenu.content == ContentType.Friends) {
					print("FriendsMenu.ContentType.Friends");
					RequestFriendsList(lastFriendsMenu);
				}
			}
		}
	}

	public void UpdateSteamDisplayName(SteamId id, string name) {
		// Find returns null when no player has this Steam id, and then nothing changes.
		PlayerSetProps t = PlayerSetProps.all.Find(
			(PlayerSetProps p) => (p.steamId.steamId == id)
		);

		if (t != null) {
			t.playerName = name;
		}
	}

	public void SteamMatchmaking_OnLobbyCreated(Result result, Lobby lobby) {
		print("SteamMatchmaking_OnLobbyCreated");
		hostSteamID = Steamworks.SteamClient.SteamId;
		FSteamworks.networkManager.StartHost();

		lobby.SetJoinable(true);
		lobby.SetData("Joinable", "True");
		// bool.ToString writes "True" or "False". UpdateLobbyType compares against "True", and
		// RequestFriendsList filters on the "Joinable" value set above.
		lobby.SetData("PVBoolean1", newGame.cachedIsPublicLobby.ToString());
		lobby.SetData("name:" + SteamClient.SteamId, SteamClient.Name);

		if (newGame.cachedIsPublicLobby) {
			lobby.SetPublic();
			TechTransport.screen.ui.SetActive(true);
			TechTransport.screen.status.text = "Your lobby is public.";
		} else {
			lobby.SetPrivate();
			TechTransport.screen.ui.SetActive(false);
			TechTransport.screen.status.text = "";
		}
		TechTransport.runCallbacks = false;

	}

	public void UpdateLobbyType() {
		if (SteamLobby == null) {
			return;
		}
		// The owner applies the cached public setting and hides the join button; non-owners show
		// the join button only when PVBoolean1 reads "True".
		if (
			SteamLobby.Value.Owner.Id
			==
			Steamworks.SteamClient.SteamId
		) {
			TechTransport.screen.JoinMenuButton(false);
			if (newGame.cachedIsPublicLobby) {
				SteamLobby.Value.SetPublic();
				TechTransport.screen.status.text = "Your lobby is public.";
				TechTransport.screen.ui.SetActive(true);

			} else {
				SteamLobby.Value.SetPrivate();
				TechTransport.screen.status.text = "";
				TechTransport.screen.ui.SetActive(false);
			}
			return;
		}

		if(SteamLobby.Value.GetData("PVBoolean1") == "True") {
			TechTransport.screen.JoinMenuButton(true);
		} else {
			TechTransport.screen.JoinMenuButton(false);
		}

	}
	public void JoinLobby(PlatformLobby platformLobby) {
		print("JoinLobby");

		// StartLobby resets SteamLobby to null, which is why it is assigned again below.
		StartLobby();

		switch (platformLobby.isFromSteam) {
			case true:
				// For a Steam lobby the lobby must be present, since Value on an empty nullable
				// throws InvalidOperationException.
				TechTransport.screen.status.text = "Joining " + platformLobby.lobby.Value.Owner.Name + "'s game.";
				break;
			case false:
				TechTransport.screen.status.text = "Joining " + platformLobby.friend.Name + "'s game.";
				break;
		}

		PlayerPrefs.SetString("status", TechTransport.screen.status.text);

		SteamLobby = platformLobby.lobby;
		if (platformLobby.lobby != null) {
			print("steamID: " + platformLobby.lobby.Value.Id);
			print("Owner: " + platformLobby.lobby.Value.Owner);

			platformLobby.lobby.Value.Join();
		}
	}



	public async void RequestFriendsList(FriendsMenu menu) {

		print("RequestFriendsList");

		var lobbies = Steamworks.SteamMatchmaking.LobbyList;

		// Keeps nearby lobbies whose Joinable data is "True"; a null result is treated as no
		// lobbies.
		Lobby[] lobbyArray = await lobbies
			.FilterDistanceClose()
			.WithKeyValue("Joinable", "True")
			.RequestAsync();
		lobbyArray ??= new Lobby[0];

		// These lines run only after the await returns. SteamMatchmaking_OnLobbyMemberJoined later
		// uses lastFriendsMenu to refresh the list.
		menu.content = ContentType.Friends;
		lastFriendsMenu = menu;

		print("lobbyArray.Length = " + lobbyArray.Length);

		if(lobbyArray.Length > 0) foreach (var x in lobbyArray) {
			print("owner = " + x.Owner.Name);

			TechFriend friend = new TechFriend {

				friendName = x.Owner.Name,
				lobby = new PlatformLobby { isFromSteam = true, lobby = x }

			};

			TechServerBrowserEntry entry = menu.AddGame(friend);

			// The lobby this client is already in stays listed, but its button is disabled and
			// labelled as the current game.
			if(joinedLobby != null && x.Id == joinedLobby.Value.Id) {
				entry.JoinButton.interactable = false;
				entry.JoinButton.gameObject.SetActive(true);
				entry.JoinButton.GetComponentInChildren<TMPro.TMP_Text>().text = "Current\nGame";
			}

		}

		List<TechFriend> onlineFriends = new();



		foreach (Friend steamFriend in Steamworks.SteamFriends.GetFriends()) if (steamFriend.IsOnline) 
				onlineFriends.Add(new TechFriend {
					friendName = steamFriend.Name
				});
		

		menu.AddIndents(onlineFriends);

		print("onlineFriends.Count = " + onlineFriends.Count);

		if(onlineFriends.Count > 0)
			foreach (TechFriend x in onlineFriends) 
					menu.AddFriend(x);
	}


	/// <summary>
	/// Resets to a fresh client state: records the local id as host, starts relay access and the
	/// Mirror client, clears SteamLobby and marks the local player as not hosting.
	/// </summary>
	public void StartLobby() {
		print("Game.isLocalMultiplayer = " + Game.isLocalMultiplayer);

		hostSteamID = Steamworks.SteamClient.SteamId;

		TechTransport.screen.ui.SetActive(true);

		Steamworks.SteamNetworkingUtils.InitRelayNetworkAccess();

		Mirror.NetworkManager.singleton.StartClient();

		SteamLobby = null;

		Game.main_player.isHost = false;
		
	}

	public void OnShutdown() {
		print("OnShutdown");

		NetworkManager.singleton.StopClient();

		joinedLobby = null;

		CustomNetworkDiscovery.instance.ToggleSearch(true);
	}

	public void LeaveLobby() {
		print("LeaveLobby");
		// Tears down the Steam lobby, the transport, the client and the Mirror client, then resets
		// rich presence and the lobby fields and resumes network discovery.
		SteamLobby?.Leave();
		FSteamworks.transport.Disconnect();
		FSteamworks.client.Disconnect();
		FSteamworks.networkManager.StopClient();

		CommandTerminal.Terminal.Shell.RunCommand("attribute Disconnect True");

		Steamworks.SteamFriends.SetRichPresence("state", "At main menu");
		Steamworks.SteamFriends.SetRichPresence("connect", "null");

		SteamLobby = null;
		joinedLobby = null;
		TechTransport.isPrivateLobby = true;

		CustomNetworkDiscovery.instance.ToggleSearch(true);


	}

	public void RejoinPreviousLobby() {
		print("RejoinPreviousLobby");
		CustomNetworkDiscovery.instance.ToggleSearch(false);

		// Leaves instead when no lobby is remembered or when it is the lobby already joined;
		// otherwise joins the remembered lobby.
		if (previousLobby == null) {
			LeaveLobby();
			return;
		}
		if(joinedLobby != null) {
			if (previousLobby.Value.Id == joinedLobby.Value.Id) {
				LeaveLobby();
				print("MADE IT TO CANCEL");
				return;
			}
		}


		JoinLobby(new PlatformLobby {
			isFromSteam = true,
			lobby = previousLobby
		});

	}

	public bool IsInLobby() {
		return SteamLobby != null;
	}

	public SteamId GetLobbyID() {
		var value =  SteamLobby.Value;
		print("GetLobbyID");
		print("Lobby value: " + value);
		// The owner gets its own id and other members get the recorded host id; Value throws when
		// no lobby is set.
		if(SteamLobby.Value.Owner.Id == SteamClient.SteamId) {
			print("HOST");
			return SteamClient.SteamId;
		} else {
			print("CLIENT");
			return hostSteamID;
		}
	}

    public PlatformLobby GetLobby() {
		if(SteamLobby == null) {
			throw new Exception("Lobby is null!");
		}

        return new PlatformLobby {
			isFromSteam = true,
			lobby = SteamLobby
		};
    }

	public void InviteFriend(PlatformUserId friendId) {

		SteamLobby.Value.InviteFriend(
			friendId.steamId
		);

	}


	public void DisplaySystemInviteScreen() {
		SteamFriends.OpenGameInviteOverlay(SteamLobby.Value.Id);
	}

	public override void CreateLobby() {
		// The lobby size comes from the Discord lobby manager's player limit; the result arrives
		// through the OnLobbyCreated event subscribed in Start.
		SteamMatchmaking.CreateLobbyAsync(NetworkManager.singleton.DiscordLobbyManager._maxPlayerCount);
	}

	public void Start() {
		SteamMatchmaking.OnLobbyCreated += SteamMatchmaking_OnLobbyCreated;
		SteamFriends.OnGameLobbyJoinRequested += SteamFriends_OnGameLobbyJoinRequested;
		SteamFriends.OnGameRichPresenceJoinRequested += SteamFriends_OnGameRichPresenceJoinRequested;
		SteamMatchmaking.OnLobbyDataChanged += SteamMatchmaking_OnLobbyDataChanged;
		SteamNetworkingSockets.OnConnectionStatusChanged += SteamNetworkingSockets_OnConnectionStatusChanged;
		SteamMatchmaking.OnLobbyEntered += SteamMatchmaking_OnLobbyEntered;
		SteamMatchmaking.OnLobbyMemberJoined += SteamMatchmaking_OnLobbyMemberJoined;
		

		Team.OnTeamNameChanged += UpdateSteamDisplayName;
		// when lobby data changes
		SteamMatchmaking.OnLobbyDataChanged += (Lobby obj) => UpdateLobbyType();
	}

	// checks joinedLobby as opposed to Lobby
	public void Update() {
		
		// Every 60 frames, while joinedLobby is set, logs lobby state for diagnostics; First
		// throws if the local user's name entry is missing.
		if (Time.frameCount % 60 == 0) {
			if (joinedLobby != null) {
				Lobby lobby = joinedLobby.Value;
				print("player name: " + PlayerSetProps.all[0].playerName);
				print("lobby data: " + lobby.Data.First((KeyValuePair<string, string> kvp) => { return kvp.Key == ("name:" + SteamClient.SteamId); }).Value);
				foreach(Friend x in lobby.Members) {
					print("name: " + x.IsMe);
				}
				foreach (KeyValuePair<string, string> kvp in lobby.Data) {
					print(kvp);
				}
				print("states: ");
				print("playerid: " + Game.main_player.steamId);
				print("myid: " + SteamClient.SteamId);
				print("owner: " + SteamLobby.Value.Owner.Id);
				print("id: " + string.Concat(
						from data in SteamLobby.Value.Data
						select "\nKeyValuePair<string, string>{ \"" + data.Key + "\", \"" + data.Value + "\"}"
               	 ));
			}
		}
	}
}
