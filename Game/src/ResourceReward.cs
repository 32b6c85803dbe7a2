namespace Game
{
	/// <summary>
	/// What a coupon's resource reward gives: a resource, or a champion's resource; the RT_ kinds
	/// are the simple rewards the UI's RewardVO names.
	/// </summary>
	public enum RewardType
	{
		Resource,
		Champion,
		RT_PLAYER_XP,
		RT_MINOR_CREDITS,
		RT_BASE_CREDITS,
		RT_GEMS,
		RT_FACTION_COINS,
	}

	/// <summary>
	/// A coupon's resource reward: that many of the resource of that id, added to the player's
	/// currencies (a champion's resource too, under the champion's id).
	/// </summary>
	public class ResourceReward : CurrencyReward
	{
		public RewardType Type { get; private set; }

		public ResourceReward(string itemId, int quantity, RewardType type)
			: base(itemId, quantity, default(TrackingSource))
		{
			Type = type;
		}
	}
}
