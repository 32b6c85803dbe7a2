namespace UserInterface.Menus.PowerUp
{
    public class PowerUpStat
    {
        /// <summary>
        /// This is int.MinValue, -2^31. As a power of two it converts to float exactly, so it can
        /// mark "no modified value" in a float field.
        /// </summary>
        public const int INVALID_VALUE = -2147483648;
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
        /// modifiedValue falls back to INVALID_VALUE when it is omitted.
        /// </summary>
        public PowerUpStat(string name, float value, float modifiedValue = INVALID_VALUE)
        {
        }
    }
}
