/*
 * Tracked screens, numbered 0 to 3 in order; HUD is the default.
 */
namespace Game.Tracking
{
	public enum Screen
	{
		HUD,
		CLAN,
		MENU_TOURNAMENT,
		TOURNAMENT_SUMMONING,
	}
}
