/*
 * Menu that rebuilds its friends view each time it is enabled. It destroys the game entries
 * spawned earlier, clears both lists and asks the lobby connector for the friends list, passing
 * itself as the target. AddGame spawns an entry per friend with its join button wired to that
 * friend's JoinLobby.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendsMenu : MonoBehaviour
{
	public ContentType content;

	public TechServerBrowserEntry entryPrefab;

	public Transform listRoot;

	public List<TechServerBrowserEntry> games = new List<TechServerBrowserEntry>();

	public List<TechFriend> friends = new List<TechFriend>();

	public int indents;

	public void OnEnable()
	{
		foreach (TechServerBrowserEntry game in games)
		{
			// Entries are destroyed before the list is cleared, so old rows do not stay in the UI.
			Destroy(game.gameObject);
		}
		games.Clear();
		friends.Clear();
		((SteamLobbyConnector)NetworkConnector.instance.currentLobbyConnector).RequestFriendsList(this);
	}

	public TechServerBrowserEntry AddGame(TechFriend friend)
	{
		TechServerBrowserEntry entry = Instantiate(entryPrefab, listRoot);
		entry.friend = friend;
		entry.JoinButton.onClick.AddListener(friend.JoinLobby);
		entry.gameObject.SetActive(true);
		games.Add(entry);
		return entry;
	}

	public void AddIndents(List<TechFriend> onlineFriends)
	{
		// Keeps only the count of online friends, not the friends themselves.
		indents = onlineFriends.Count;
	}

	public void AddFriend(TechFriend friend)
	{
		friends.Add(friend);
	}
}
