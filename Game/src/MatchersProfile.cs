namespace Game
{
	/// <summary>
	/// The player's matcher data of the current season and of the new one (null until they are given).
	/// </summary>
	public static class MatchersProfile
	{
		/// <summary>
		/// What a season's matcher data holds: the player's arena score.
		/// </summary>
		public class SeasonSaveData
		{
			public int ArenaScore { get; set; }
		}

		public static SeasonSaveData CurrentSeasonSaveData { get; set; }
		public static SeasonSaveData NewSeasonSaveData { get; set; }
	}
}
