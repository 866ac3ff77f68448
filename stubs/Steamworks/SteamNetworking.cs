// Stand-in for Steamworks.SteamNetworking: peer-to-peer packets delivered in memory to the queue of the receiving Steam id.
using System;
using System.Collections.Generic;
using Steamworks.Data;

namespace Steamworks
{
    public enum P2PSend
    {
        Reliable = 2,
    }

    public static class SteamNetworking
    {
        static readonly Dictionary<(SteamId, int), Queue<P2Packet>> inboxes = new Dictionary<(SteamId, int), Queue<P2Packet>>();

        public static bool SendP2PPacket(SteamId steamid, byte[] data, int length = -1, int nChannel = 0, P2PSend sendType = P2PSend.Reliable)
        {
            if (!SteamClient.IsValid || data == null)
            {
                return false;
            }
            byte[] copy = new byte[length < 0 ? data.Length : Math.Min(length, data.Length)];
            Array.Copy(data, copy, copy.Length);
            if (!inboxes.TryGetValue((steamid, nChannel), out Queue<P2Packet> inbox))
            {
                inboxes[(steamid, nChannel)] = inbox = new Queue<P2Packet>();
            }
            // Packets never leave this process: they wait in the recipient's in-memory queue until
            // ReadP2PPacket, unlike Steam, which sends them over the network.
            inbox.Enqueue(new P2Packet { SteamId = SteamClient.SteamId, Data = copy });
            return true;
        }

        public static P2Packet? ReadP2PPacket(int channel = 0)
        {
            if (inboxes.TryGetValue((SteamClient.SteamId, channel), out Queue<P2Packet> inbox) && inbox.Count > 0)
            {
                return inbox.Dequeue();
            }
            return null;
        }
    }
}
