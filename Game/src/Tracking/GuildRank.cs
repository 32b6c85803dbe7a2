/*
 * Guild-rank enum for analytics, declared empty, so its values carry no names.
 */
namespace Game.Tracking
{
	public enum GuildRank
	{
	}
}
