// Stand-in for Rewired's ReInput.players: the players by id.
using System.Collections.Generic;

namespace Rewired
{
    public sealed class PlayerHelper
    {
        private readonly Dictionary<int, Player> players = new Dictionary<int, Player>();

        public Player GetPlayer(int playerId)
        {
            if (!players.TryGetValue(playerId, out Player player)) players[playerId] = player = new Player();
            return player;
        }
    }
}
