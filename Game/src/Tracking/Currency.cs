/*
 * Tracking currencies by name; an unknown id parses to HERO_SHARD, value 0.
 */
namespace Game.Tracking
{
	public enum Currency
	{
		HERO_SHARD,
		PLAY_ENERGY,
		PVP1_ENERGY,
		ROLL_IN_THE_DARK_COINS,
		UNUSED_17_NOW_EXP
	}
}
