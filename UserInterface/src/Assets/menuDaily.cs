/*
 * Holds daily screen name strings as public static fields equal to their names: an arrow,
 * portrait, reward and tip backgrounds, glows and a right gradient.
 */
namespace UserInterface.Assets
{
	public class menuDaily
	{
		public static string daily_arrow = "daily_arrow";
		public static string daily_bg_portrait = "daily_bg_portrait";
		public static string daily_bg_portrait_glow = "daily_bg_portrait_glow";
		public static string daily_bg_reward = "daily_bg_reward";
		public static string daily_bg_tip = "daily_bg_tip";
		public static string daily_glow = "daily_glow";
		public static string daily_gradient_right ="daily_gradient_right";
		public static string daily_portrait_glow = "daily_portrait_glow";
	}
}
