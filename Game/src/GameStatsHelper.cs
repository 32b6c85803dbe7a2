using System;

namespace Game
{
	/// <summary>
	/// Formats the times that the game's stats queries send.
	/// </summary>
	public static class GameStatsHelper
	{
		/// <summary>
		/// The time in GMT, written in ISO 8601.
		/// </summary>
		public static string ConvertToGMTISO8601(DateTime dateTime)
		{
			return dateTime.ToUniversalTime().ToString("o");
		}
	}
}
