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

	public TechServerBrowserEntry AddGame(TechFriend friend)
	{
		TechServerBrowserEntry entry = Instantiate(entryPrefab, listRoot);
		entry.friend = friend;
		entry.gameObject.SetActive(true);
		games.Add(entry);
		return entry;
	}

	public void AddIndents(List<TechFriend> onlineFriends)
	{
		indents = onlineFriends.Count;
	}

	public void AddFriend(TechFriend friend)
	{
		friends.Add(friend);
	}
}
