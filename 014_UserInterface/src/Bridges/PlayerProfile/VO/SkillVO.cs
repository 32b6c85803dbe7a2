namespace UserInterface.Bridges.PlayerProfile.VO
{
	/// <summary>
	/// The view data of one of a champion's skills (ChampionVO.Skills, ValidSkills, SkillOverride); no bridge fills a member yet.
	/// </summary>
	public class SkillVO : VariableObject
	{
		/// <summary>
		/// The skill's definition.
		/// </summary>
		public Game.SkillData Data { get; set; }

		/// <summary>
		/// The skill's description as shown.
		/// </summary>
		public string Description { get; set; }
	}
}
