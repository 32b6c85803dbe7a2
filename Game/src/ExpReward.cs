/*
 * An experience reward: Give hands the amount to the player's AddPlayerXP and records an
 * item-gained event with the fixed experience item name, keeping it in parentEvent.
 */
using System.Runtime.CompilerServices;

namespace Game
{
	public class ExpReward : LevelRewardData, TrackableCurrency
	{
		public Tracking.Currency CurrencyId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Always this fixed currency value, whatever the Id; IsCurrency below is false for
				// experience.
				return Tracking.Currency.UNUSED_17_NOW_EXP;
			}
		}

		public bool IsCurrency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}

		public Tracking.ItemName ItemName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Tracking.ItemName.RES_EXPERIENCE_POINT;
			}
		}

		/// <summary>
		/// The experience goes to the player, and the gain is tracked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Give(PlayerProfileComponent player, System.Collections.Generic.List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			// Id is not used here: only Amount reaches the player's XP.
			player.AddPlayerXP(Amount);
			// A null message leaves the event's inbox message id empty.
			parentEvent = new Tracking.ItemGainedEvent(ItemName, Amount, Source, Subsource) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };
			Tracking.TrackingManager.Instance.RecordGainItem(parentEvent as Tracking.ItemGainedEvent);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpReward()
		{
		}
	}
}
