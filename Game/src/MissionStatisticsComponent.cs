using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The player's match statistics kept on this device: wins in a row in the current run and the
	/// best run so far.
	/// </summary>
	public class MissionStatistics
	{
		public int WinStreak;
	}

	/// <summary>
	/// The statistics of the current run and the totals over every run.
	/// </summary>
	public class LocalStatistics
	{
		public MissionStatistics CurrentStats = new MissionStatistics();
		public MissionStatistics TotalStats = new MissionStatistics();
	}

	/// <summary>
	/// Keeps the player's local match statistics on the game definition.
	/// </summary>
	[Component("Meta/MissionStatistics", false)]
	public class MissionStatisticsComponent : Component
	{
		private readonly LocalStatistics localStatistics = new LocalStatistics();

		public LocalStatistics LocalStatistics
		{
			get { return localStatistics; }
		}
	}
}
