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

		/// <summary>
		/// The perk group (1 or 2) a skill-up of the skill belongs to; 0 for none.
		/// </summary>
		public int PerkGroup { get; set; }
	}
}
