/*
 * A currency reward: Give hands Id, Amount and the source's income type to the player's
 * AddCurrency, then builds an item-gained analytics event, stores it in parentEvent and records it
 * with the tracking manager. CurrencyId and ItemName are looked up from Id on each read, and
 * IsCurrency holds only for the gold id. Bonus, duration, loot type and loot-kind flags are kept
 * through write-only properties.
 */
using Ixtarex.Logs;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
	public class CurrencyReward : LevelRewardData, TrackableCurrency
	{
		private bool allowBonus;

		private int durationDays;

		private RandomLootType typeLoot;

		private bool isDestructibleLoot;

		private bool isKillOrOpen;

		public bool IsDestructibleLoot
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isDestructibleLoot = value;
			}
		}

		public bool IsKillOrOpen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isKillOrOpen = value;
			}
		}

		public bool AllowBonus
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.allowBonus = value;
			}
		}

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
				// Computed from Id on every read, so a changed Id changes the tracked currency.
				return Tracking.TrackingNames.GetAssociatedCurrencyType(base.Id);
			}
		}

		public Tracking.ItemName ItemName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Tracking.TrackingNames.GetItemName(base.Id);
			}
		}

		public RandomLootType TypeLoot
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.typeLoot = value;
			}
		}

		public bool IsCurrency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Only the gold id counts as currency here; any other id, even a tracked one,
				// gives false.
				return base.Id == ItemData.StaticID.GOLD;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CurrencyReward()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CurrencyReward(string id, int amount, TrackingSource source, bool parseId = false)
			: base(id, amount, source)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ParseId(string name)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		/// <summary>
		/// The currency goes to the player's currencies, and the gain is tracked.
		/// </summary>
		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			player.AddCurrency(Id, Amount, Source.From);
			// The event is stored before it is recorded, so parentEvent refers to the last gift; a
			// null message gives an empty inbox message id.
			parentEvent = new Tracking.ItemGainedEvent(ItemName, Amount, Source, Subsource) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };
			Tracking.TrackingManager.Instance.RecordGainItem(parentEvent as Tracking.ItemGainedEvent);
		}
	}
}
