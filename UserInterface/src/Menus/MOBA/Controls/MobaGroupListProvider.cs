using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// A MOBA group's players by slot: the players first, then empty slots up to the group's size.
    /// </summary>
    public class MobaGroupListProvider
    {
        private readonly List<PlayerVO> _players;

        public MobaGroupListProvider(List<PlayerVO> players, int slots)
        {
            _players = players ?? new List<PlayerVO>();
            Count = System.Math.Max(slots, _players.Count);
        }

        /// <summary>
        /// The slots of the group.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// The slot's player as a T; an empty slot (or one out of the group) gives the default.
        /// </summary>
        public T GetDataForIndex<T>(int index) where T : class
        {
            return index >= 0 && index < _players.Count ? _players[index] as T : null;
        }
    }
}
