/*
 * Adds an already rolled gear instance to the player's inventory and counts it toward the minimum
 * gear score conditions of both the pass and the session.
 */
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using Game.Tracking;

namespace Game
{
	public class RolledGearReward : LevelRewardData, GearTrackableItem
	{
		public GearInstance gearInstance;
		public string TrackingId { get { return GearDataComponent.TrackingIdFromGearInstance(gearInstance); } }

		public RolledGearReward()
		{ }

		//reward.Amount will always be 1
		public RolledGearReward(GearReward reward, GearInstance inst) : base(reward.Id, reward.Amount, reward.Source)
		{
			gearInstance = inst;
		}

		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			// The event always counts 1 and is marked as a replenish, whatever Amount the reward
			// copied.
			parentEvent = new ItemGainedEvent(TrackingId, 1, Source, Subsource, Replenish: true) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };
			// isRolled is true only when the source equals TrackingSource.Roll.
			GearInstance inst = player.GearData.AddGearToGearInventory(gearInstance, isRolled: Source == TrackingSource.Roll);

			int score = inst.GearScore;
			// When the gear score meets a range's value, both the pass and the session condition
			// sums of that range are incremented through their dynamic min-gear-score keys.
			score.CompareRangeToCondition(TrackingManager.Instance.RangeMinScore,
				(val, condition) => val >= condition,
				(trackScoreMinMax) => 
				{
					trackScoreMinMax.Item1.InPassJson.FromJson<ConditionSum>().IncrementIfKeyContainsAnyValueSum(ConditionsTrackingKeys.MinGearScoreDynamicKeyInPass);
					trackScoreMinMax.Item2.InSessionJson.FromJson<ConditionSum>().IncrementIfKeyContainsAnyValueSum(ConditionsTrackingKeys.MinGearScoreDynamicKeyInSession);
				});

			TrackingManager.Instance.RecordGainItem(parentEvent as ItemGainedEvent);
		}
	}
}
