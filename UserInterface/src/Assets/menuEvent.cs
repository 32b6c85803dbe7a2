/*
 * Holds event currency name strings as public static fields, each equal to its field name,
 * covering a background, a gold count frame, reward frames and progress bar parts.
 */
namespace UserInterface.Assets
{
	public class menuEvent
	{
		public static string event_currency_bg = "event_currency_bg";
		public static string event_currency_frame_goldCount = "event_currency_frame_goldCount";
		
		/// <summary>
		/// Reward frames come in a golden pair (golden, golden_off) and a plain pair (off, on).
		/// </summary>
		public static string event_currency_frame_reward_golden = "event_currency_frame_reward_golden";
		public static string event_currency_frame_reward_golden_off = "event_currency_frame_reward_golden_off";
		public static string event_currency_frame_reward_off = "event_currency_frame_reward_off";
		public static string event_currency_frame_reward_on = "event_currency_frame_reward_on";
		
		/// <summary>
		/// The progress bar has empty and full fills plus a separator in off and on states.
		/// </summary>
		public static string event_currency_progressBar_empty = "event_currency_progressBar_empty";
		public static string event_currency_progressBar_full = "event_currency_progressBar_full";
		public static string event_currency_progressBar_separator_off = "event_currency_progressBar_separator_off";
		public static string event_currency_progressBar_separator_on = "event_currency_progressBar_separator_on";
	}
}
