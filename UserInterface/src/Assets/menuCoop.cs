/*
 * Keeps co-op screen name strings (champion select, rewards and strategy info frames, a strategy
 * dot, a title separator) as static fields equal to their names.
 */
namespace UserInterface.Assets
{
	public class menuCoop
	{
		public static string coop_frame_championSelect = "coop_frame_championSelect";
		public static string coop_frame_rewards = "coop_frame_rewards";
		public static string coop_frame_strategyInfos = "coop_frame_strategyInfos";
		public static string coop_strategy_dot = "coop_strategy_dot";
		public static string coop_title_separator = "coop_title_separator";
	}
}
