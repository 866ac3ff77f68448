/*
 * Stops Mirror hosting one frame after the request: a coroutine yields once, then calls StopHost
 * on the NetworkManager on the same object.
 */
using System.Collections;
using Mirror;

namespace MirrorNetworking
{
	public class DiscordLobbyManager : LobbyManager
	{
		public void StopNetworkHosting_Internal(bool restarting)
		{
			StartCoroutine(StopHostNextFrame());
		}

		IEnumerator StopHostNextFrame()
		{
			yield return null;
			GetComponent<NetworkManager>().StopHost();
		}
	}
}
