using Ixtarex.DeltaDNA;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's own analytics reports, recorded through DeltaDNA.
	/// </summary>
	public static class CoreAnalytics
	{
		/// <summary>
		/// Reports the language the game shows now.
		/// </summary>
		public static void SendLanguageEvent()
		{
			DDNA.Instance?.RecordEvent(new GameEvent("languageChanged").AddParam("language", GameApplication.Instance.World.Localization.Language.LanguageCode));
		}
	}
}
