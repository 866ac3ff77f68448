// Stand-in for Rewired.ReInput: the input system's entry point, holding the players and the last active controller.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();

        public static ControllerHelper controllers { get; } = new ControllerHelper();

        public sealed class PlayerHelper
        {
            readonly Dictionary<int, Player> players = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                // Any id gets a player here, made on first request, while Rewired has only the
                // players set up in its configuration.
                if (!players.TryGetValue(playerId, out Player player))
                {
                    player = new Player(playerId);
                    players.Add(playerId, player);
                }
                return player;
            }
        }

        public sealed class ControllerHelper
        {
            Controller lastActive = new Controller(ControllerType.Keyboard);

            public Controller GetLastActiveController() => lastActive;

            public ControllerType GetLastActiveControllerType() => lastActive.type;

            internal void SetLastActive(ControllerType type)
            {
                if (lastActive.type != type)
                {
                    lastActive = new Controller(type);
                }
            }
        }
    }
}
