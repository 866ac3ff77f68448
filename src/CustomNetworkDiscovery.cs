/*
 * Discovery component that exposes its last-awakened instance statically and holds a search flag
 * set by ToggleSearch.
 */
using Mirror.Discovery;

public class CustomNetworkDiscovery : NetworkDiscovery
{
	public static CustomNetworkDiscovery instance;

	public bool isSearching;

	public void Awake()
	{
		instance = this;
	}

	public void ToggleSearch(bool search)
	{
		isSearching = search;
	}
}
