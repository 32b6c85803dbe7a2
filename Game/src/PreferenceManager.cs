using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's own values kept on the device, in the application's preferences.
	/// </summary>
	public static class PreferenceManager
	{
		/// <summary>
		/// The text kept under that key; defaultValue when none is kept.
		/// </summary>
		public static string GetValue(string key, string defaultValue)
		{
			return AppPreferences.GetPreference(key, defaultValue);
		}

		/// <summary>
		/// Keeps the text under that key.
		/// </summary>
		public static void SetValue(string key, string value)
		{
			AppPreferences.SetPreference(key, value);
		}

		/// <summary>
		/// The number kept under that key; defaultValue when none is kept.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0)
		{
			return int.Parse(GetValue(key, defaultValue.ToString()));
		}

		/// <summary>
		/// Keeps the number under that key.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			SetValue(key, value.ToString());
		}
	}
}
