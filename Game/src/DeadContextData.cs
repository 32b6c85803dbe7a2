/*
 * Context data holding a level type, mission and scenario, each set only through a private
 * write-only property.
 */
namespace Game
{
    public class DeadContextData : BaseContextData
    {
        private LevelType m_levelType;
        private string m_mission;
        private string m_scenario;
        
        private LevelType LevelType { set { m_levelType = value; } }
        private string Mission { set { m_mission = value; } }
        private string Scenario { set { m_scenario = value; } }
    }
}
