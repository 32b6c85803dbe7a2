using System.Collections.Generic;
using System.Linq;
using Ixtarex.DeltaDNA;
using Ixtarex.Sequences;
using TrackingStatsType = Ixtarex.DeltaDNA.GameState.Items.Item.StatsType;
using Game.Tracking;

namespace Game
{
	public class ResetAgeReward : SpecialReward
	{
		public ResetAgeReward()
		{ }

		public ResetAgeReward(string id)
			: base()
		{
		}

		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			// remove 2 years from rebirth number - minimum age = 15, each rebirth = 2 years
			player.PlayerStats.RebirthCount -= 1;
			// Example: a count of 0 drops to -1 and is floored at 0.
			if (player.PlayerStats.RebirthCount < 0)
			{
				player.PlayerStats.RebirthCount = 0;
			}

			// track reward
			parentEvent = new ItemGainedEvent(Id, Amount, Source, Subsource) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };

			// test
			if (Ixtarex.DeltaDNA.DDNA.Instance != null)
			{
				// The milestone is only sent when a DeltaDNA instance exists. The gain event is
				// recorded either way.
				TrackingManager.Instance.RecordMilestoneByEvent("RebirthParameters", new ParameterEvent("ResetAge",
				"+2years",
				player,
				TrackingManager.Instance.GetHeroStatsForAge()));
			}
			Ixtarex.Log.Error("HERESETAGE");
			// end test
			TrackingManager.Instance.RecordGainItem(parentEvent as ItemGainedEvent);
		}
	}
}
