/*
 * Building subtype that adds a player stat type, which can only be set.
 */
using System;

namespace Game
{
    public class PlayerBuilding : Building
    {
        private PlayerStats.Type _Type;
        public PlayerStats.Type Stat
        {
            set { }
        }
    }
}
