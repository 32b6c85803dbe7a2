using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The event rewards' texts follow the game's language: OnLanguageChanged tells its listeners when the
	/// running world's language changes (relayed from its localization).
	/// </summary>
	public static class EventReward
	{
		static EventHandler onLanguageChanged;
		static LocalizationComponent localization;

		/// <summary>
		/// Raised when the language of the running world changes.
		/// </summary>
		public static event EventHandler OnLanguageChanged
		{
			add
			{
				Listen();
				onLanguageChanged += value;
			}
			remove
			{
				onLanguageChanged -= value;
			}
		}

		/// <summary>
		/// Listens to the localization of the running world (once).
		/// </summary>
		static void Listen()
		{
			World world = GameApplication.Instance == null ? null : GameApplication.Instance.World;
			LocalizationComponent current = world == null ? null : world.Localization;
			if (current == localization)
				return;
			if (localization != null)
				localization.LanguageChanged -= Relay;
			localization = current;
			if (localization != null)
				localization.LanguageChanged += Relay;
		}

		static void Relay(Culture? from, Culture to)
		{
			EventHandler handler = onLanguageChanged;
			if (handler != null)
				handler(null, EventArgs.Empty);
		}
	}
}
