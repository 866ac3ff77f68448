// Stand-in for the Mirror lobby manager base beside the network manager: keeps the lobby's player limit.
using UnityEngine;

namespace Mirror
{
    public class LobbyManager : MonoBehaviour
    {
        public int _maxPlayerCount = 4;
    }
}
