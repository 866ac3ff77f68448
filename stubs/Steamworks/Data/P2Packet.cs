// Stand-in for Steamworks.Data.P2Packet: one received peer-to-peer packet and its sender.
namespace Steamworks.Data
{
    public struct P2Packet
    {
        public SteamId SteamId;
        public byte[] Data;
    }
}
