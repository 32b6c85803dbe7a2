using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One level of a building, with an int cost, a float bonus and the buildings it unlocks.
    /// </summary>
    public class BuildingLevel
    {
        private int _Cost;
        public int Cost
        {
            get { return _Cost; }
            set { _Cost = value; }
        }

        /// <summary>
        /// The level the headquarter of the building's type must have for this level.
        /// </summary>
        public int HQLevelRequirement { get; set; }

        private float _Bonus;
        public float Bonus
        {
            set { }
        }

        /// <summary>
        /// Names other buildings by string.
        /// </summary>
        private List<string> _BuildingsToUnlock;
        public List<string> BuildingsToUnlock
        {
            set { }
        }
    }
}
