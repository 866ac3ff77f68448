// Stand-in for Mirror's message marker, channel ids and clock: messages are handed over in-process; time follows the frame loop.
using UnityEngine;

namespace Mirror
{
    public interface NetworkMessage
    {
    }

    public static class Channels
    {
        public const int Reliable = 0;
        public const int Unreliable = 1;
    }

    public static class NetworkTime
    {
        public static double localTime => Time.time;
    }
}
