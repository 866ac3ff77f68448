/*
 * Checks the main menu's multiplayer entry. A public lobby marked joinable appears as exactly one
 * entry in the friends list, and its join button connects through the Steam lobby connector and
 * shows a joining status.
 */
using Mirror;
using Steamworks;
using Steamworks.Data;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void TheMultiplayerEntryListsTheLobbiesWhoseJoinButtonJoinsTheLobbyThroughTheConnector()
    {
        Session.BootToMenu();
        var friends = MainMenuUI.instance.GetComponentInChildren<FriendsMenu>(true);
        Assert.False(friends.gameObject.activeSelf);
        string host = SteamClient.Name;
        // The lobby is made joinable before the menu opens, so the list is filled from it.
        Lobby lobby = SteamMatchmaking.CreateLobbyAsync(4).Result.Value;
        lobby.SetPublic();
        lobby.SetData("Joinable", "True");
        MainMenuUI.instance.multiplayerButton.GetComponent<Button>().onClick.Invoke();
        Assert.True(friends.gameObject.activeSelf);

        TechServerBrowserEntry entry = Assert.Single(friends.games);
        Assert.Equal(host, entry.friend.FriendNameRaw);
        Assert.Same(friends.listRoot, entry.transform.parent);
        entry.JoinButton.onClick.Invoke();
        var connector = (SteamLobbyConnector)NetworkConnector.instance.currentLobbyConnector;
        Assert.Equal(lobby.Id, connector.SteamLobby.Value.Id);
        Assert.True(NetworkClient.active);
        Assert.Equal("Joining " + host + "'s game.", TechTransport.screen.status.text);
        // The session runs briefly before it ends, and the lobby is left so no lobby stays open.
        Session.Run(0.2f);
        Session.End();
        lobby.Leave();
    }
}
