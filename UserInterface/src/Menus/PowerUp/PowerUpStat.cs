using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.PowerUp
{
    public class PowerUpStat
    {
        /// <summary>
        /// This is int.MinValue, -2^31. As a power of two it converts to float exactly, so it can
        /// mark "no modified value" in a float field.
        /// </summary>
        public const int INVALID_VALUE = -2147483648;

        /// <summary>
        /// The row of a champion's power as a whole (its battle rating): no stat of the stat
        /// block, so it stands outside the stat kinds.
        /// </summary>
        public const Game.Stats.Type POWER = (Game.Stats.Type)(-1);
        private string _statName;
        private float _statValue;
        private float _statModified;

        public string StatName
        {
            set { _statName = value; }
        }

        public float StatValue
        {
            set { _statValue = value; }
        }

        public float StatModified
        {
            set { _statModified = value; }
        }

        /// <summary>
        /// The champion the row shows the stat of (the one powered up, or previewed).
        /// </summary>
        public ChampionVO Champion { get; set; }

        /// <summary>
        /// The stat the row shows.
        /// </summary>
        public Stat Stat { get; set; }

        /// <summary>
        /// A row of the champion's stat of that type, which the power-up leaves as it is.
        /// </summary>
        public static PowerUpStat NoChange(ChampionVO champion, Game.Stats.Type type)
        {
            return new PowerUpStat { Champion = champion, Stat = new Stat { type = type, statModifier = 0 } };
        }

        /// <summary>
        /// A row of the champion's stat of that type as the evolution leaves it (its change is not
        /// known before the evolution is done).
        /// </summary>
        public static PowerUpStat EvolutionResult(ChampionVO champion, Game.Stats.Type type)
        {
            return new PowerUpStat { Champion = champion, Stat = new Stat { type = type } };
        }

        /// <summary>
        /// A row that only knows its champion and stat, set through its properties.
        /// </summary>
        public PowerUpStat()
        {
        }

        /// <summary>
        /// modifiedValue falls back to INVALID_VALUE when it is omitted.
        /// </summary>
        public PowerUpStat(string name, float value, float modifiedValue = INVALID_VALUE)
        {
        }
    }
}
