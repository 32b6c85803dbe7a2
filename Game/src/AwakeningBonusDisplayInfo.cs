/*
 * Groups a skill, a display text and a stat type, each in a private field behind a write-only
 * property.
 */
using System;

namespace Game
{
	public class AwakeningBonusDisplayInfo
	{
		private SkillData skill;

		private string displayText;

		private Stats.Type statType;

		public SkillData Skill
		{
			set { }
		}

		public string DisplayText
		{
			set { }
		}

		public Stats.Type StatType
		{
			set { }
		}
	}
}
