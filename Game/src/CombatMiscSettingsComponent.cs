using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Combat settings shared by the whole game. HideSkillZones hides the visuals of the skills'
	/// zones (their anticipation and their area) while the zones keep working.
	/// </summary>
	[Component("Settings/Combat Misc")]
	public class CombatMiscSettingsComponent : Component
	{
		private static bool hideSkillZones;

		public static bool HideSkillZones
		{
			get { return hideSkillZones; }
			set { hideSkillZones = value; }
		}
	}
}
