// Stand-in for Steamworks.Friend: a Steam user as seen by the local one.
namespace Steamworks
{
    public struct Friend
    {
        internal Friend(SteamId id, string name, bool isOnline)
        {
            Id = id;
            Name = name;
            IsOnline = isOnline;
        }

        public SteamId Id { get; }

        public string Name { get; }

        public bool IsOnline { get; }

        public bool IsMe => Id == SteamClient.SteamId;

        internal static Friend Me => new Friend(SteamClient.SteamId, SteamClient.Name, SteamClient.IsLoggedOn);
    }
}
