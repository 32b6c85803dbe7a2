namespace UserInterface.Bridges.PlayerProfile.VO
{
	/// <summary>
	/// The view data of one of a champion's skills (ChampionVO.Skills, ValidSkills, SkillOverride); no bridge fills a member yet.
	/// </summary>
	public class SkillVO : VariableObject
	{
	}
}
