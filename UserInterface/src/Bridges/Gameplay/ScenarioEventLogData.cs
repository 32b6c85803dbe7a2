using Game;

namespace UserInterface.Bridges.Gameplay
{
	/// <summary>
	/// The level a mission's analytics event names: its type, scenario, mission and difficulty.
	/// </summary>
	public class ScenarioEventLogData
	{
		public LevelType LevelType { get; set; }

		public string ScenarioID { get; set; }

		public string MissionID { get; set; }

		public Difficulty Difficulty { get; set; }
	}
}
