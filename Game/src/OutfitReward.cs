/*
 * Claims outfit tokens: it tracks them under the outfit-token item name and adds Amount to the
 * player's count of claimed tokens.
 */
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using GameState = Ixtarex.DeltaDNA.GameState;
using TrackingStatsType = Ixtarex.DeltaDNA.GameState.Items.Item.StatsType;
using Game.Tracking;

namespace Game
{
	public class OutfitReward : LevelRewardData
	{
		Element outfitElement;
		public Element Element { set { outfitElement = value; } }

		public OutfitReward()
		{
		}

		/// <summary>
		/// Takes a bare income source and wraps it into a TrackingSource with only From set.
		/// </summary>
		public OutfitReward(string id, int amount, IncomeSource source) : base(id, amount, new TrackingSource { From = source })
		{
		}

		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			parentEvent = new ItemGainedEvent(Game.Tracking.ItemName.Token_Outfit_Claimed, Amount, Source, Subsource) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };

			// record Outfit token reward in GameState
			TrackingManager.Instance.RecordGameStateItem(Game.Tracking.ItemName.Token_Outfit_Claimed, Amount, Source, 0, GameState.Items.Item.StatsType.Acquired, 0, null, true, false);

			// Adds rather than replaces, so two claims of 3 starting from a count of 1 leave 7.
			player.PlayerStats.NbOfTokensClaimed = player.PlayerStats.NbOfTokensClaimed + Amount;
			// The gain event is recorded last, after the count has changed.
			TrackingManager.Instance.RecordGainItem(parentEvent as ItemGainedEvent);
		}
	}
}
