namespace Game
{
	/// <summary>
	/// The player's stars on one level as the CRM matches them: the most stars of any run, and of a won run.
	/// </summary>
	public class LevelMatchers
	{
		public int level_max_stars;
		public int level_max_stars_win;
	}
}
