using Steamworks;
using Steamworks.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void TheMultiplayerEntryShowsTheLobbiesWhoseJoinButtonJoinsAsAClient()
    {
        Session.BootToMenu();
        var friends = MainMenuUI.instance.GetComponentInChildren<FriendsMenu>(true);
        Assert.False(friends.gameObject.activeSelf);
        MainMenuUI.instance.multiplayerButton.GetComponent<Button>().onClick.Invoke();
        Assert.True(friends.gameObject.activeSelf);

        string host = SteamClient.Name;
        Lobby lobby = SteamMatchmaking.CreateLobbyAsync(4).Result.Value;
        lobby.SetPublic();
        lobby.SetData("Joinable", "True");
        ((SteamLobbyConnector)NetworkConnector.instance.currentLobbyConnector).RequestFriendsList(friends);
        lobby.Leave();

        TechServerBrowserEntry entry = Assert.Single(friends.games);
        Assert.Equal(host, entry.friend.FriendNameRaw);
        Assert.Same(friends.listRoot, entry.transform.parent);
        entry.JoinButton.onClick.Invoke();
        for (int frame = 0; frame < 10; frame++)
        {
            Engine.Frame(0.02f);
        }
        Assert.True(SceneManager.GetSceneByName(FlowManager.GAME_SCENE_NAME).isLoaded);
        Assert.False(FlowManager.isSinglePlayerGame);
        Assert.Null(FlowManager.instance._saveToLoad);

        FlowManager.LoadScreen(FlowManager.ScreenType.MainMenu);
        for (int frame = 0; frame < 10; frame++)
        {
            Engine.Frame(0.02f);
        }
        FlowManager.isSinglePlayerGame = true;
    }
}
