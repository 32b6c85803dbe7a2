/*
 * Sets the player's gold to exactly Amount and tracks the change as gold-cap items.
 */
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using Ixtarex.Sequences;
using GameState = Ixtarex.DeltaDNA.GameState;
using TrackingStatsType = Ixtarex.DeltaDNA.GameState.Items.Item.StatsType;
using Game.Tracking;

namespace Game
{
	public class ResetCurrencyReward : SpecialReward
	{
		public ResetCurrencyReward()
		{ }

		/// <summary>
		/// Neither argument is stored.
		/// </summary>
		public ResetCurrencyReward(string id, int quantity) : base()
		{
		}

		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			// The difference is taken before gold is overwritten. With 500 gold and an Amount of
			// 200 the record is -300, and gold then becomes 200.
			TrackingManager.Instance.RecordGameStateItem(ItemName.Gold_Cap, Amount - player.Gold, Source, 0, GameState.Items.Item.StatsType.Acquired, 0, null, true, false);
			player.Gold = Amount;


			parentEvent = new ItemGainedEvent(Game.Tracking.ItemName.Gold_Cap, Amount, Source, Subsource) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };
			TrackingManager.Instance.RecordGainItem(parentEvent as ItemGainedEvent);
		}
	}
}
