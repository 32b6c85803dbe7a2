using System.Collections.Generic;
using Game.Util;

namespace Game
{
	/// <summary>
	/// Identified by a string through IHasId; BonusDescriptionLocId and DetailDescriptionLocId are
	/// read-only.
	/// </summary>
	public class SkillData : IHasId<string>
	{
		private string skillId;

		private string skillUpTable;

		private string locId;

		private string iconPath;

		private string descriptionLocId;

		private bool descriptionByElement;

		private bool isTinted;

		private bool isLeaderSkill;

		private string leaderSkillElement;

		/// <summary>
		/// Internal, so only code in the same assembly can read or change the equations and
		/// template constants.
		/// </summary>
		internal Dictionary<string, Equation> Equations;

		internal Dictionary<string, object> TemplateConstants;

		private string category;

		private string onIdForSkillUp1 = "-";

		private string onIdForSkillUp2 = "-";

		internal Dictionary<string, GameDatabase.EquationAndMultipliers> EquationMultipliers = new Dictionary<string, GameDatabase.EquationAndMultipliers>();

		/// <summary>
		/// The skill's slot kind in the skills table: Common, Ultimate, Reaction or SkillN.
		/// </summary>
		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		/// <summary>
		/// The skill ids the skill-ups of this skill apply to; "-" when none.
		/// </summary>
		public string OnIdForSkillUp1
		{
			get { return onIdForSkillUp1; }
			set { onIdForSkillUp1 = value; }
		}

		public string OnIdForSkillUp2
		{
			get { return onIdForSkillUp2; }
			set { onIdForSkillUp2 = value; }
		}

		/// <summary>
		/// The skill's description loc ids by kind (Description, Bonus, Detail).
		/// </summary>
		public Dictionary<string, string> Descriptions
		{
			get
			{
				return new Dictionary<string, string>
				{
					{ "Description", DescriptionLocId },
					{ "Bonus", BonusDescriptionLocId },
					{ "Detail", DetailDescriptionLocId },
				};
			}
		}

		public string SkillID
		{
			get { return skillId; }
			set { skillId = value; }
		}

		public string SkillUpTable
		{
			get { return skillUpTable; }
			set { skillUpTable = value; }
		}

		public string LocId
		{
			get { return locId; }
			set { locId = value; }
		}

		/// <summary>
		/// The level a guardian must reach for this skill to unlock.
		/// </summary>
		public int unlockLevel { get; set; }

		/// <summary>
		/// The skill's place on the HUD: its row's HudId in the skills table.
		/// </summary>
		public SkillComponent.SkillHudPositionId HudPosition { get; set; }

		public string IconPath
		{
			get { return iconPath; }
			set { iconPath = value; }
		}

		public string DescriptionLocId
		{
			get { return descriptionLocId; }
			set { descriptionLocId = value; }
		}

		public string BonusDescriptionLocId
		{
			get;
		}

		public string DetailDescriptionLocId
		{
			get;
		}

		public bool DescriptionByElement
		{
			get { return descriptionByElement; }
			set { descriptionByElement = value; }
		}

		public bool IsTinted
		{
			get { return isTinted; }
			set { isTinted = value; }
		}

		public bool IsLeaderSkill
		{
			get { return isLeaderSkill; }
			set { isLeaderSkill = value; }
		}

		public string LeaderSkillElement
		{
			get { return leaderSkillElement; }
			set { leaderSkillElement = value; }
		}

		/// <summary>
		/// The marker shown while the skill is aimed; one-based in the targeting's marker order
		/// (None = 0: no marker).
		/// </summary>
		public SkillTargetMarker TargetMarker { get; set; }

		public string GetId() { return skillId; }
	}
}
