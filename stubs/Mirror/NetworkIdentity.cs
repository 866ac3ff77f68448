// Stand-in for Mirror.NetworkIdentity: the net id and owning connection of a spawned object.
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public class NetworkIdentity : MonoBehaviour
    {
        internal NetworkConnectionToClient owner;

        public static Dictionary<uint, NetworkIdentity> spawned => NetworkServer.spawned;

        public uint netId { get; internal set; }
    }
}
