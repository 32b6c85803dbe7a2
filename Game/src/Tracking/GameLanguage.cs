/*
 * Tracking language enum with no members; default(GameLanguage) is an unnamed 0.
 */
namespace Game.Tracking
{
	public enum GameLanguage
	{
	}
}
