using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The HUD shown while the main character is dead: the UI sets its mode (the map while the
	/// player chooses where to come back), and the game's markers are hidden under the map.
	/// </summary>
	[Component("Character/Main Character/Main Character Death")]
	[KeepInHeadlessMode(false)]
	public class MainCharacterDeathComponent : Component
	{
		public enum ModeHud
		{
			None,
			Map,
		}

		/// <summary>
		/// The death HUD's current mode, None while it is not shown.
		/// </summary>
		public static ModeHud hudMode;
	}
}
