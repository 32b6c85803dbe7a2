/*
 * An energy reward: Give hands the id and amount, with the reward's level type and mission, to the
 * player's AddEnergy, then records an item-gained analytics event kept in parentEvent. CurrencyId
 * and ItemName choose between play energy and PvP energy by comparing Id with the play-energy
 * refill id, and IsCurrency is always true.
 */
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Game
{
	public class EnergyReward : LevelRewardData, TrackableCurrency
	{
		private bool allowOverflow;

		private int durationDays;

		private bool isRefill;

		public bool AllowOverflow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.allowOverflow = value;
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

		public bool IsRefill
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isRefill = value;
			}
		}

		public Tracking.Currency CurrencyId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				Tracking.Currency result = Tracking.Currency.PLAY_ENERGY;
				// Only an exact, case-sensitive match with the play-energy refill id gives
				// PLAY_ENERGY; every other id falls to PVP1_ENERGY.
				if (!string.Equals(base.Id, ItemData.StaticID.PLAY_ENERGY_REFILL))
				{
					result = Tracking.Currency.PVP1_ENERGY;
				}
				return result;
			}
		}

		public Tracking.ItemName ItemName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				Tracking.ItemName result = Tracking.ItemName.RES_ENERGY_REFILL;
				// Uses the same test as CurrencyId, so currency and item name stay paired: the
				// refill id gives RES_ENERGY_REFILL, any other id RES_PVP_1_ENERGY_REFILL.
				if (!string.Equals(base.Id, ItemData.StaticID.PLAY_ENERGY_REFILL))
				{
					result = Tracking.ItemName.RES_PVP_1_ENERGY_REFILL;
				}
				return result;
			}
		}

		public bool IsCurrency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EnergyReward()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EnergyReward(PlayerProfileComponent profile, string id, int amount, TrackingSource source)
			: base(id, amount, source)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ParseId(PlayerProfileComponent profile, string name, int amount)
		{
		}

		/// <summary>
		/// The energy goes to the player (for the reward's level and mission), and the gain is
		/// tracked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Give(PlayerProfileComponent player, System.Collections.Generic.List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			// Besides id and amount, the income source, level type and mission are passed on; the
			// spend action is left at its default value and the last argument is null.
			player.AddEnergy(Id, Amount, default(Tracking.SpendAction), Source.From, LvlType, Mission, null);
			parentEvent = new Tracking.ItemGainedEvent(ItemName, Amount, Source, Subsource) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };
			Tracking.TrackingManager.Instance.RecordGainItem(parentEvent as Tracking.ItemGainedEvent);
		}
	}
}
