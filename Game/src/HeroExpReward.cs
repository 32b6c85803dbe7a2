/*
 * Gives hero experience to each champion of the player's current team, records one acquisition per
 * hero, then records the overall gain event.
 */
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using GameState = Ixtarex.DeltaDNA.GameState;
using Game.Tracking;
using Ixtarex.Util;


namespace Game
{
	public class HeroExpReward : LevelRewardData
	{
		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			parentEvent = new ItemGainedEvent(Game.Tracking.ItemName.HeroEXP, Amount, Source, Subsource) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };

			LoadoutHeroCollection team = player.CurrentTeam;

			HeroDef[] characters = new HeroDef[team.Champions.Count];
			for (int i = 0; i < team.Champions.Count; ++i)
			{
				characters[i] = team.Champions[i].Hero;
			}

			// Each hero gets the full Amount, not a share. With 3 champions and Amount 100, three
			// heroes gain 100 each and three Acquired records of 100 are made.
			int expPerHero = Amount;
			characters.ForEach(h =>
			{
				TrackingManager.Instance.RecordGameStateItem(Game.Tracking.ItemName.HeroEXP, expPerHero, Source, 0, GameState.Items.Item.StatsType.Acquired, 0, null, true, false);
				player.AddHeroXP(h, expPerHero);
			});

			TrackingManager.Instance.RecordGainItem(parentEvent as ItemGainedEvent);
		}

	}
}
