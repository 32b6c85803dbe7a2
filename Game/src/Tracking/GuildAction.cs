/*
 * Guild-action tracking enum with no members; any integer cast is accepted.
 */
namespace Game.Tracking
{
	public enum GuildAction
	{
	}
}
