// Stand-in for Steamworks.Data.Achievement: an achievement by name, unlocked in memory.
namespace Steamworks.Data
{
    public struct Achievement
    {
        readonly string identifier;

        public Achievement(string name)
        {
            identifier = name;
        }

        public bool State => SteamUserStats.achieved.Contains(identifier);

        public bool Trigger(bool apply = true)
        {
            SteamUserStats.achieved.Add(identifier);
            return true;
        }
    }
}
