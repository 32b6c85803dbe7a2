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

		public string SkillID
		{
			set { }
		}

		public string SkillUpTable
		{
			set { }
		}

		public string LocId
		{
			set { }
		}

		public string IconPath
		{
			set { }
		}

		public string DescriptionLocId
		{
			set { }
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
			set { }
		}

		public bool IsTinted
		{
			set { }
		}

		public bool IsLeaderSkill
		{
			set { }
		}

		public string LeaderSkillElement
		{
			set { }
		}
	}
}
