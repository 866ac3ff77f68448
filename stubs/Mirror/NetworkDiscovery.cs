// Stand-in for Mirror.Discovery.NetworkDiscovery: the LAN discovery component; the callers only import its namespace.
using UnityEngine;

namespace Mirror.Discovery
{
    public class NetworkDiscovery : MonoBehaviour
    {
    }
}
