/*
 * A hero shard reward: Give hands the id, amount and income source to the player's AddShard, then
 * records an item-gained event kept in parentEvent; the tracking values are fixed, with the
 * generic shard item name whatever the id.
 */
using System.Runtime.CompilerServices;

namespace Game
{
	public class ShardReward : LevelRewardData, TrackableCurrency
	{
		private int durationDays;

		public int DurationDays
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.durationDays = value;
			}
		}

		public Tracking.Currency CurrencyId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Tracking.Currency.HERO_SHARD;
			}
		}

		public bool IsCurrency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Shards are reported as not a currency, though CurrencyId names HERO_SHARD.
				return false;
			}
		}

		public Tracking.ItemName ItemName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Tracking.ItemName.RES_CHAMPION_SHARDS_GENERIC;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ShardReward()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ShardReward(string id, int amount, TrackingSource source, bool parseId = false)
			: base(id, amount, source)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ParseId(string name)
		{
		}

		/// <summary>
		/// The shards go to the player, and the gain is tracked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Give(PlayerProfileComponent player, System.Collections.Generic.List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			// Only Source.From goes to the player; the source's crate, data and step reach the
			// tracking event alone.
			player.AddShard(Id, Amount, Source.From);
			parentEvent = new Tracking.ItemGainedEvent(ItemName, Amount, Source, Subsource) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };
			Tracking.TrackingManager.Instance.RecordGainItem(parentEvent as Tracking.ItemGainedEvent);
		}
	}
}
