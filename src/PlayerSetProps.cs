/*
 * Each constructed instance adds itself to the static all list; nothing here removes it.
 */
using System.Collections.Generic;

public class PlayerSetProps
{
	public static readonly List<PlayerSetProps> all = new List<PlayerSetProps>();

	public PlatformUserId steamId;

	public string playerName;

	public bool isHost;

	public PlayerSetProps()
	{
		all.Add(this);
	}
}
