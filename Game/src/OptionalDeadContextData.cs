/*
 * Context data holding an id, a condition from the nested enum and an integer shown time, each set
 * through public write-only properties.
 */
namespace Game
{
    public class OptionalDeadContextData : BaseContextData
    {
        private string m_id;
        private OptionalDeadCondition m_condition;
        private int m_shownTime;

        public string ID { set { m_id = value; } }

        public OptionalDeadCondition Condition { set { m_condition = value; } }

        public int ShownTime { set { m_shownTime = value; } }

        public enum OptionalDeadCondition
        {
            /// <summary>
            /// As the enum's zero value, this is what m_condition holds until Condition is set.
            /// </summary>
            None,
            ChampionWithoutGears,
            ChampionsAtLeastOneGear,
            ChampionsWithIncompleteGearSet,
            InventoryWithAtLeast1StarChampionToFuse,
        }
    }
}
