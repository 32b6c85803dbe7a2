namespace UserInterface.Bridges.PlayerProfile.VO
{
	/// <summary>
	/// The view data of one gear (RewardVO.GearVO, the gear menus); no bridge fills a member yet.
	/// </summary>
	public class GearVO : VariableObject
	{
		/// <summary>
		/// The gear's holder and main stat, as sent under those names (null when none was).
		/// </summary>
		public object holder { get { return GetVariable("holder"); } }
		public object mainStat { get { return GetVariable("mainStat"); } }

		/// <summary>
		/// The glossary entry (its string id) that explains the gear, as sent under gearGlossary.
		/// </summary>
		public string GearGlossary { get { return GetVariable("gearGlossary") as string; } }

		/// <summary>
		/// The gear's stat's type, as sent under stat.
		/// </summary>
		public Game.GearStatsType Stat { get { return GetVariable("stat") is Game.GearStatsType stat ? stat : default(Game.GearStatsType); } }
	}
}
