namespace Game.Tracking
{
	/// <summary>
	/// Analytics record of an item a reward gave: the item's tracking id, the amount, where it
	/// came from, and the inbox message it was claimed from.
	/// </summary>
	public class ItemGainedEvent
	{
		public ItemGainedEvent(string item, int amount, TrackingSource source, string subsource, bool Replenish = false)
		{
			this.Item = item;
			this.Amount = amount;
			this.Source = source;
			this.Subsource = subsource;
			this.Replenish = Replenish;
		}

		public ItemGainedEvent(ItemName item, int amount, TrackingSource source, string subsource, bool Replenish = false)
			: this(item.ToString(), amount, source, subsource, Replenish)
		{
		}

		public string Item { get; private set; }

		public int Amount { get; private set; }

		public TrackingSource Source { get; private set; }

		public string Subsource { get; private set; }

		/// <summary>
		/// The item replaces one the player had (a rolled gear), rather than adding a new one.
		/// </summary>
		public bool Replenish { get; private set; }

		/// <summary>
		/// The reward was claimed automatically, not by the player.
		/// </summary>
		public bool SetAutoClaimed { get; set; }

		/// <summary>
		/// Id of the inbox message the reward came with; empty when none.
		/// </summary>
		public string InboxMessageId { get; set; }
	}
}
