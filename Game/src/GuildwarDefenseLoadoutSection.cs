namespace Game
{

	using System.Collections.Generic;
	using System.Linq;
	using Ixtarex.OnlinePlatform;

	public class GuildwarDefenseLoadoutSection : ProfileSection
	{
		/// <summary>
		/// When the loadout snapshot was last updated, its hero and the hash of its content.
		/// </summary>
		public long updatedAt;
		public string heroId;
		public uint hashCode;

		/// <summary>
		/// The skills equipped on the loadout's hero (a slot may be empty: null).
		/// </summary>
		public List<EquippedSkill> equippedSkills = new List<EquippedSkill>();

		/// <summary>
		/// One equipped skill: its id.
		/// </summary>
		public class EquippedSkill
		{
			public string id;
		}

		/// <summary>
		/// What the loadout holds: its hero and the ids of its equipped skills.
		/// </summary>
		public class Info
		{
			public string heroId;
			public List<string> skillIds;
		}

		public Info GetInfo()
		{
			return new Info { heroId = heroId ?? "", skillIds = equippedSkills.Select(skill => skill == null ? null : skill.id).ToList() };
		}

		public GuildwarDefenseLoadoutSection(Profile profile, string selector) : base(profile, selector)
		{
		}

        public void SetProfileString(string profileString) { }
	}
}
