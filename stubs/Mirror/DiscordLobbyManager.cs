// Stand-in for the Mirror lobby manager beside the network manager: keeps the lobby's player limit and stops the host at the next frame when asked.
using System.Collections;
using UnityEngine;

namespace Mirror
{
    public class DiscordLobbyManager : MonoBehaviour
    {
        public int _maxPlayerCount = 4;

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
