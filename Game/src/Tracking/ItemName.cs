/*
 * Tracking item names, sent via ToString; unknown ids parse to Boost_Damage.
 */
namespace Game.Tracking
{
	public enum ItemName
	{
		Boost_Damage,
		Boost_Exp,
		Boost_Gold,
		Gold_Cap,
		HeroEXP,
		RES_CHAMPION_SHARDS_GENERIC,
		RES_ENERGY_REFILL,
		RES_EXPERIENCE_POINT,
		RES_PVP_1_ENERGY_REFILL,
		Token_Outfit_Claimed
	}
}
