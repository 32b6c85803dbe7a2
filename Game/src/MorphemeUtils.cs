using System;

using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// Names of the skill value members a skill template lists under its Equations
	/// ("Value.&lt;equation&gt;[index]"), as the equation components' setup checks read them.
	/// </summary>
	internal static class MorphemeUtils
	{
		/// <summary>
		/// The prefix of a skill value member.
		/// </summary>
		const string SkillValuePrefix = "Value.";

		/// <summary>
		/// The member name of a skill value: the skill type, then the member after a dot when one is given.
		/// </summary>
		public static string CombineSkillValueMember(string skillType, string member = "")
		{
			return string.IsNullOrEmpty(member) ? skillType : skillType + "." + member;
		}

		/// <summary>
		/// The equation a skill value member names ("Value.DMG_F1[0]" gives "DMG_F1"); null for a
		/// member that is not a skill value.
		/// </summary>
		public static string GetEquationFromSkillValueMember(TName member)
		{
			string name = member.Name;
			if (name == null || !name.StartsWith(SkillValuePrefix, StringComparison.Ordinal))
				return null;

			name = name.Substring(SkillValuePrefix.Length);
			int index = name.IndexOf('[');
			return index >= 0 ? name.Substring(0, index) : name;
		}
	}
}
