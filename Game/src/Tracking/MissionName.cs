/*
 * Mission-name tracking enum, declared with no members; its default value is 0.
 */
namespace Game.Tracking
{
	public enum MissionName
	{
	}
}
