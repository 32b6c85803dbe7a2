using System;

namespace Game
{
    /// <summary>
    /// The player's copies of a hero at one star level: how many, and when the last one came.
    /// </summary>
    public class HeroInstanceInfo
    {
        public int HeroStarLevel { get; set; }
        public DateTime LastObtained { get; set; }
        public int HeroCopiesCount { get; set; }

        /// <summary>
        /// The hash of the moba defense saved with this instance.
        /// </summary>
        public uint mobaDefenseHashCode;

        public HeroInstanceInfo()
        {
        }

        public HeroInstanceInfo(int heroStarLevel, DateTime lastObtained, int heroCopiesCount)
        {
            HeroStarLevel = heroStarLevel;
            LastObtained = lastObtained;
            HeroCopiesCount = heroCopiesCount;
        }
    }
}
