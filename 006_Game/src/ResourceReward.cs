namespace Game
{
	/// <summary>
	/// What a coupon's resource reward gives: a resource, or a champion's resource.
	/// </summary>
	public enum RewardType
	{
		Resource,
		Champion,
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
