/*
 * Leaves the parent character with a single skill. It takes the first of the character's skills
 * whose ID the profile lists among the guild war opponent defense guardian skills, disables all
 * the others, trains that skill to level 5 and puts it in slot 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	internal class GuildWarGuardianDynamicSkillSelectorComponent : Component, IFastAccess
	{
		protected override void OnCreate()
		{
			this.character = GameObject.Parent.FindComponent<CharacterComponent>();
			base.OnCreate();
		}

		public override void OnPostStart()
		{
			PlayerProfileComponent playerProfile = PlayerProfileComponent.Instance;
			GuildWarDataComponent guildWarData = GameApplication.Instance.GameDefinition.GetComponent<GuildWarDataComponent>(true);
			// First throws InvalidOperationException when no skill matches, before any skill has
			// been disabled.
			SkillComponent skill = (from x in this.character.SkillManager.AllSkills
			where playerProfile.GuildWarOpponentDefenseGuardianSkills.ContainsKey(x.SkillID)
			select x).First<SkillComponent>();
			this.character.SkillManager.DisableAllSkills();
			skill.TrainingLevel = 5;
			this.character.SkillManager.SetSkill(skill, 0);
		}

		public GuildWarGuardianDynamicSkillSelectorComponent()
		{
		}

		private CharacterComponent character;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
