/*
 * Describes a building: its id, name, type, ordered levels, and the player stat and champion stat
 * it raises. Most of its properties read and write a private backing field.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class Building
    {
        /// <summary>
        /// This is the key under which ResearchComponent stores the building and looks up its level
        /// in the player's profile.
        /// </summary>
        private string _Id;
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private string _Name;
        public string Name
        {
            set { }
        }

        private BuildingType _Type;
        public BuildingType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// ResearchComponent indexes this list by the building's current level, so entry 0 is the
        /// first level to buy and Count is the maximum level.
        /// </summary>
        private List<BuildingLevel> _Levels;
        public List<BuildingLevel> Levels
        {
            get { return _Levels; }
            set { _Levels = value; }
        }
        /// <summary>
        /// The player's stat and the champions' stat the building raises.
        /// </summary>
        private PlayerStats.Type _PlayerStat;
        public PlayerStats.Type PlayerStat
        {
            get { return _PlayerStat; }
            set { _PlayerStat = value; }
        }
        private Stats.Type _ChampStat;
        public Stats.Type ChampStat
        {
            get { return _ChampStat; }
            set { _ChampStat = value; }
        }
    }
}
